using UnityEngine;

public class ProjectileOrphan : MonoBehaviour {

    private float scale;
    private bool shrinking;

    void Start()
    {
    }

    void Update()
    {
        if (shrinking)
        {
            // The shrink is a fixed amount per frame, so it runs faster at higher frame rates.
            scale -= 0.01f;
            if (scale < 0f)
            {
                Destroy(gameObject);
            }
            transform.localScale = Vector3.one * scale;
        }
    }

    /// <summary>
    /// Begin shrinking procedure
    /// </summary>
    private void BeginShrink()
    {
        shrinking = true;
        scale = transform.localScale.x;
    }

    /// <summary>
    /// Currently has no effect
    /// </summary>
    void OnTriggerEnter()
    {
        if (shrinking)
        {
        }
    }

    /// <summary>
    /// Currently has no effect
    /// </summary>
    void OnTriggerStay()
    {
        if (shrinking)
        {
        }
    }
}

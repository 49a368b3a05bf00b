/*
 * Drives a fired projectile. On Start it detaches its child transforms into the scene, and each
 * frame scatters some of them behind it as a trail. Touching a guard sends SetTimeFlow(-5), which
 * makes the guard rewind. Touching anything except the player or a layer-2 object, or reaching the
 * five-second lifetime, calls Destroy. Destroy flings the pieces outward, tells each to
 * BeginShrink and removes the projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    /// <value>In seconds, how long till self-destruct</value>
    private float lifetime = 5f;

    /// <value>Time when self-destruct time</value>
    private float destroytime;

    /// <value>Orphan pieces</value>
    /// <see cref="ProjectileOrphan"/>
    private Transform[] orphans;

    /// <value>Save rigidbody for efficiency</value>
    private Rigidbody rbody;

	// Use this for initialization
	void Start () {
        rbody = GetComponent<Rigidbody>();
        // The result includes this object's own transform, which is why the later loops skip t ==
        // transform.
        orphans = gameObject.GetComponentsInChildren<Transform>();

        destroytime = Time.time + lifetime;

        foreach (Transform t in orphans)
        {
            t.parent = null;
        }
	}

    void OnTriggerEnter(Collider col)
    {
        // is-there-a-guard check
        if (col.tag == "Guard")
        {
            // With timeflow -5, the guard's FixedUpdate calls StepBackwards five times per physics
            // step.
            col.gameObject.SendMessage("SetTimeFlow", -5f);
        }

        if (col.tag != "Player" && col.gameObject.layer != 2)
        {
            Destroy();
        }
    }

    void Update()
    {
        // Code to send orphans in a similar direction to the bullet

        foreach (Transform t in orphans)
        {
            if (t != transform &&  Random.value < 0.3f)
            {
                Vector3 rand = (-rbody.velocity.normalized) * Random.Range(0.1f, 1f);

                // Scale is 0.7 * (1.2 - offset length), so nearer pieces are bigger: 0.1 gives
                // 0.77, 1 gives 0.14.
                t.localScale = Vector3.one * 0.7f * (1.2f - Mathf.Abs(rand.magnitude));
                rand = Quaternion.Euler(Random.Range(-20f, 20f), Random.Range(-20f, 20f), Random.Range(-20f, 20f)) * rand;
                t.position = transform.TransformPoint(rand);
            }
        }

        if (Time.time > destroytime)
        {
            Destroy();
        }
    }

    /// <summary>
    /// Spawn orphans, then destroy self
    /// </summary>
    private void Destroy()
    {
        foreach (Transform t in orphans)
        {
            if (t != transform)
            {
                t.position = transform.TransformPoint(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
                Rigidbody body = t.GetComponent<Rigidbody>();
                body.AddForce(Quaternion.Euler(SphereRandom(), Random.Range(0f, 360f), 0f) * transform.forward * 300f);
                body.gameObject.SendMessage("BeginShrink");
            }
        }

        Destroy(gameObject);
    }

    private float SphereRandom()
    {
        float rand = Random.Range(-1.0f, 1.0f);
        // Acos of a uniform value in [-1, 1], shifted to -90..90, gives a pitch whose sine is
        // uniform. This spreads directions evenly over a sphere rather than bunching them at the
        // poles.
        rand = Mathf.Acos(rand);
        rand *= Mathf.Rad2Deg;
        return rand - 90;
    }
}

using UnityEngine;

public class GuardReach : MonoBehaviour {

    private GuardController gc;

    void Start()
    {
        // note: weak code, may not work if the child is not in the guard's root gameobject
        gc = transform.root.gameObject.GetComponent<GuardController>();
    }

    // Automatically called when any collider enters the guard attack collider
    void OnTriggerEnter(Collider col)
    {
        // A rewinding guard cannot catch the player; only a guard in forward time resets the
        // level.
        if (col.tag == "Player" && gc.TimeFlow > 0)
        {
            FadeInOut.ReloadLevel();
        }
    }
}

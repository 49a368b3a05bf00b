using UnityEngine;

public class ArtefactPickup : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        // Only the player picks the artefact up: it hands itself to the player and leaves the level.
        if (col.tag == "Player")
        {
            col.gameObject.GetComponent<PlayerController>().PickedUpObjective(gameObject);
            Destroy(gameObject);
        }
    }
}

/*
 * Starts the next-level fade when the player enters this trigger holding every artefact.
 */
using UnityEngine;

public class ExitTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && col.gameObject.GetComponent<PlayerController>().HasObjective)
        {
            FadeInOut.NextLevel();
        }
    }
}

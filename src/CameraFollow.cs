/*
 * Keeps the camera at a fixed offset from the player and turns it, with smoothing, toward a point
 * two units ahead of where the player faces.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	// Use this for initialization
	void Start () {
        followpoint = player.transform.position - transform.position + player.transform.forward * 2.0f;
	}
	
	// Update is called once per frame
	void LateUpdate () {
        transform.position = player.transform.position + followposition;
        // followpoint is a look direction from the camera, not a position. SmoothDamp eases it
        // over about 0.5 s, so the camera's turn lags behind the player's turns.
        followpoint = Vector3.SmoothDamp(followpoint, player.transform.position - transform.position + player.transform.forward*2.0f, ref velocity, 0.5f);
        transform.rotation = Quaternion.LookRotation(followpoint);
	}

    public GameObject player;
    public Vector3 followposition;
    private Vector3 followpoint;
    private Vector3 velocity = Vector3.zero;
}

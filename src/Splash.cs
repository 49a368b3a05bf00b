using UnityEngine;

public class Splash : MonoBehaviour {

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Escape)  )
        {
            Application.Quit();
        }
        else if (Input.anyKey)
        {
            // Any key other than Escape starts the fade to the next scene; repeat presses during
            // the fade are ignored.
            FadeInOut.NextLevel();
        }
	}
}

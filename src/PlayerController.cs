using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class PlayerController : Mover {

    //
    // projectile shooting
    //

    /// <value>The projectile prefab</value>
    public GameObject projectile;
    /// <value>Times at which the fire button can next be hit</value>
    private float refiretime;
    /// <value>How long the player must wait between firing times</value>
    private float refirerate = 3.0f;

    /// <value>Used for the fire cooldown indictor, the scale and pos are saved to improve the aesthetic</value>
    private GameObject glowbar;
    /// <value>Glowbar scale, saved to improve aesthetic</value>
    private Vector3 glowbarscale;
    /// <value>Glowbar position, saved to improve aesthetic</value>
    private Vector3 glowbarpos;


    /// <value>We use this to check if the mouse has moved this frame</value>
    private Vector3 lastmouse = Vector3.zero;

    /// <value>Objectives list</value>
    private List<GameObject> objectives;
    /// <value>UI text component</value>
    private Text objectivetext;
    /// <value>Do we have the objective?</value>
    private bool hasobjective = false;
    public bool HasObjective
    {
        get { return hasobjective; }
    }

    protected override void Start()
    {
        base.Start();

        // get the glowbar and its scale
        glowbar = transform.FindChild("GlowBar").gameObject;
        glowbarpos = glowbar.transform.localPosition;
        glowbarscale = glowbar.transform.localScale;
        
        // get the objective(s) and their text display
        objectives = GameObject.FindGameObjectsWithTag("Artefact").ToList<GameObject>();
        objectivetext = GameObject.Find("Canvas").transform.FindChild("Text").GetComponent<Text>();
        objectivetext.text = "Artefacts remaining: " + objectives.Count;
    }

	void FixedUpdate () {
        if (!FadeInOut.fading)
        {
            // return to menu
            if (Input.GetKey(KeyCode.Escape))
            {
                FadeInOut.LoadLevel(0);
            }
            else
            {
                // movement
                Vector3 motion = Vector3.zero;
                Vector3 view = Vector3.zero;
                motion.x = Input.GetAxis("Horizontal");
                motion.z = Input.GetAxis("Vertical");
                view.x = Input.GetAxis("ViewHorizontal");
                view.z = Input.GetAxis("ViewVertical");

                // rotation, based appropriately on the input
                // this code is organised like this so that the player can fire in a different direction to which he's moving
                // if the player rests with joystick aiming, the use of the mouse enters override, and vice versa
                if (motion == Vector3.zero && view == Vector3.zero)
                {
                    // is the mouse position equal to what it was last frame?
                    // if not, we can use it as input
                    if (Input.mousePosition != lastmouse)
                    {
                        Ray camray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Debug.DrawRay(camray.origin, camray.direction * 20f, Color.yellow);
                        RaycastHit[] hits = Physics.RaycastAll(camray);

                        foreach (RaycastHit hit in hits)
                        {
                            // When several ground hits occur, the last one in the array decides
                            // the aim.
                            if (hit.collider.tag == "Ground")
                            {
                                view = hit.point - rbody.position;
                                view.y = 0;
                                view.Normalize();
                            }
                        }

                        lastmouse = Input.mousePosition;

                    }

                    // optional keyboard input
                    Vector3 keyinput = Vector3.zero;
                    keyinput.x = Input.GetAxis("KeyHorizontal");
                    keyinput.z = Input.GetAxis("KeyVertical");

                    if (keyinput != Vector3.zero)
                    {
                        motion = keyinput;
                        // The -45 degree turn maps input axes onto the diagonal camera view.
                        motion = Quaternion.Euler(0f, -45f, 0f) * motion;
                    }
                }
                else
                {
                    // both of the 'true' environment for input, which accept games controllers
                    motion = Quaternion.Euler(0f, -45f, 0f) * motion;
                    view = Quaternion.Euler(0f, -45f, 0f) * view;
                }

                // finish with movement and rotation calls
                Movement(motion);

                if (view != Vector3.zero)
                {
                    ViewRotation(view);
                }


                // additional behaviour: firing a projectile
                // involves a rotation cast if an enemy is nearby but not 'within line of sight'
                if (Input.GetButton("Fire") || Input.GetMouseButton(0))
                {
                    if (Time.time > refiretime)
                    {
                        // The cooldown starts even when no guard is found, so every shot costs the
                        // full 3 seconds.
                        refiretime = Time.time + refirerate;
                        // will return false of there is no sufficiently near guard in view
                        // if so, disregard
                        RaycastHit hit;
                        bool guardfound = false;
                        int iterator = 5;
                        float acceptedoffset = 0;
                        // The offsets tried are +10, +5, 0, -5 and -10 degrees, and the first ray
                        // that hits a guard within 15 units sets the angle.
                        while (!guardfound && iterator > 0)
                        {
                            // step 5 degrees each iteration
                            acceptedoffset = (iterator - 3) * 5;
                            if (Physics.Raycast(this.transform.position, Quaternion.Euler(0f, acceptedoffset, 0f) * this.transform.forward, out hit, 15f) && hit.collider.tag == "Guard")
                            {
                                guardfound = true;
                            }
                            iterator--;
                        }

                        // With no guard found the shot goes straight ahead.
                        if (!guardfound)
                        {
                            acceptedoffset = 0;
                        }

                        // fire bullet
                        GameObject fired = Instantiate(projectile);
                        fired.GetComponent<Rigidbody>().AddForce(Quaternion.Euler(0f, acceptedoffset, 0f) * this.transform.forward * 1000f);
                        // The projectile is placed 1 unit in front of the player after the force
                        // is applied.
                        fired.transform.position = transform.TransformPoint(0f, 0f, 1f);
                    }
                }

                // glowbar indicator
                Vector3 tempscale = glowbarscale;
                Vector3 temppos = glowbarpos;

                // val goes from 0 just after firing to 1 when ready; 1.5 seconds into a 3 second
                // cooldown gives 0.5.
                float val = 1f - Mathf.Clamp01((refiretime - Time.time) / refirerate);

                tempscale.y = tempscale.y * val;
                // The bar is moved down by half of the lost height, so it shrinks toward its
                // bottom edge.
                temppos.y = temppos.y - (glowbarscale.y / 2f) + (tempscale.y / 2f);

                glowbar.transform.localScale = tempscale;
                glowbar.transform.localPosition = temppos;
            }
        }
    }

    /// <summary>
    /// Picked up an an object in the scene
    /// </summary>
    /// <param name="o"></param>
    public void PickedUpObjective(GameObject o)
    {
        // Removing an object that is not in the list does nothing, so a repeated pickup does not
        // lower the count twice.
        objectives.Remove(o);
        objectivetext.text = "Artefacts remaining: " + objectives.Count;

        if (objectives.Count == 0)
        {
            hasobjective = true;
        }
    }
}

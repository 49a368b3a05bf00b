using UnityEngine;
using System.Collections.Generic;

public enum FollowType
{
    Reversible,
    Loop
};

public class GuardController : Mover
{
    /// <value>Current alertness level, used to determine behaviour</value>
    private float alertness;
    /// <value>Renderer used for colour changing</value>
    private Renderer render;
    /// <value>Renderer used for viewing cone colour changing</value>
    private Renderer viewrender;
    /// <value>The gameobject containing the game's Player, saved for efficiency</value>
    private GameObject player;

    /// <value>What the guard will do with multiple nodes</value>
    public FollowType nodebehaviour;
    /// <value>Array of nodes in ordered priority</value>
    public GameObject[] nodes;
    /// <value>Delay at each node, can be array smaller than node array</value>
    public float[] delays;
    /// <value>The waiting time at current node</value>
    private float currentdelay;

    /// <value>The half-angle of the viewing cone</value>
    /// <see cref="RayCone"/>
    public float viewangle = 35f;
    /// <value>The range of the viewing cone</value>
    public float viewdistance = 10f;

    /// <value>Colour to use with lowest alertness</value>
    private Color mincolour = new Color(0.9f, 0.88f, 0.25f);
    /// <value>Colour to use with highest alertness</value>
    private Color maxcolour = new Color(0.56f, 0.13f, 0.13f);
    /// <value>Colour to use when rewinding</value>
    private Color rewindcolour = new Color(0.36f, 0.8f, 0.75f);

    /// <value>Index of current node</value>
    private int curindex = 0;
    /// <value>Index change direction for node</value>
    private int indexdirection = 1;
    /// <value>Remaining time to look around</value>
    private float lookaroundtimer = 2f;
    /// <value>Time at which to look around next, particular for the guard being alert</value>
    private float lookaroundnext = 0f;
    /// <value>Target rotation for looking around</value>
    private Quaternion lookaroundtarget = Quaternion.identity;
    /// <value>Last known position of the player</value>
    private Vector3 lastplayerposition = Vector3.zero;

    /// <value>Speed the guard's programme runs at - negative speed is rewind</value>
    private float timeflow = 1f;
    /// <summary>
    /// A negative value means the guard is rewinding; GuardReach reads it to ignore contact during
    /// a rewind.
    /// </summary>
    public float TimeFlow
    {
        get { return timeflow; }
    }

    /// <value>Amount of time rewind record stores</value>
    private float secondstorewind = 5.5f;
    /// <value>Record of positions</value>
    private List<Vector3> positions = new List<Vector3>();
    /// <value>Record of rotations</value>
    private List<Quaternion> rotations = new List<Quaternion>();
    /// <value>Record of node indices</value>
    private List<int> indexes = new List<int>();
    /// <value>Record of index direction</value>
    private List<int> idirs = new List<int>();
    /// <value>Record of alertness levels</value>
    private List<float> alertnesses = new List<float>();
    /// <value>Record of last player positions</value>
    private List<Vector3> lastplayerpositions = new List<Vector3>();
    /// <value>Record of previous node delays</value>
    private List<float> previousdelays = new List<float>();

    // Used for initialization of objects
	override protected void Start () {
        base.Start();
        render = transform.FindChild("Body").GetComponent<Renderer>();
        viewrender = transform.FindChild("Viewcone").gameObject.GetComponent<Renderer>();
        player = GameObject.Find("Player");
        // global y position may be different to transform's position; this code makes sure they are in-line
        if (nodes.Length > 0 && nodes[0] != null)
        {
            Vector3 temp = nodes[0].transform.position;
            temp.y = rbody.position.y;
            rbody.position = temp;
        }
	}

    /// <summary>
    /// Called every physics step; programme entry point
    /// </summary>
    void FixedUpdate()
    {
        // While a fade is running guards neither act nor record, so the rewind record does not
        // collect frozen steps.
        if (!FadeInOut.fading)
        {
            if (timeflow > 0)
            {
                // code for when the guard is living in their 'true' time
                ViewCone();
                // Clamping after ViewCone keeps alertness within 0 to 100, which ColourChange
                // relies on when it divides by 100.
                alertness = Mathf.Clamp(alertness, 0f, 100f);

                // behaviour based on alertness
                if (alertness < 30)
                {
                    // Between 30 and 45 the guard neither patrols nor chases, but looks around.
                    if (nodes.Length > 0)
                        NodeFollow();
                }
                else if (alertness >= 45f)
                {
                    Chase();
                }
                else
                {
                    LookAround();
                }

                // record step
                AddStep();
            }
            else
            {
                // code for when guard is rewinding
                for (int i = 0; i < Mathf.FloorToInt(timeflow/-1f); i ++)
                   StepBackwards();
            }

            // colour change - done every frame
            ColourChange();
        }
    }

    /// <summary>
    /// Casts a ray towards the player if within the viewing cone. If it hits the player, raises alertness. If the player is outside the cone, lowers alertness.
    /// </summary>
    private void ViewCone()
    {
        Vector3 playerdiff = player.transform.position - transform.position;
        float playersqrDistance = playerdiff.sqrMagnitude;

        // increase alertness if player is seen
        // adjust last player position
        if (playersqrDistance < viewdistance*viewdistance)
        {
            // The angle is measured against the half-angle, so the cone spans twice viewangle in
            // total.
            if (Vector3.Angle(playerdiff, transform.forward) < viewangle)
            {
                RaycastHit hit;
                // The ray stops at the first collider, so a wall between guard and player blocks
                // sight.
                if (Physics.Raycast(transform.position, playerdiff.normalized, out hit, viewdistance))
                {
                    if (hit.collider.gameObject.tag == "Player")
                    {
                        lastplayerposition = hit.collider.transform.position;
                        // Alertness rises by 10 per physics step while the player is seen, so
                        // going from 0 to the chase level of 45 takes 5 steps.
                        alertness += 10;
                    }
                }
            }
            else
            {
                // Falling by 2 per step, alertness at 100 drops back below 30 in 36 unseen steps.
                alertness -= 2;
            }
        }
        else
        {
            alertness -= 2;
        }
    }


    //
    // Called by bullet script
    //

    /// <summary>
    /// Changes the rewind flowrate
    /// </summary>
    /// <param name="newflow">Flow rate to set the guard to</param>
    public void SetTimeFlow(float newflow)
    {
        timeflow = newflow;
    }



    //
    //
    // timeflow records, rewind, and operations
    //
    //

    /// <summary>
    /// Adds a step to the record
    /// </summary>
    /// <remarks>Also removes the oldest step, such that the record is never too long</remarks>
    private void AddStep()
    {
        // The lists are pushed and trimmed together, so the same index refers to the same physics
        // step in every list.
        positions.Add(rbody.position);
        rotations.Add(rbody.rotation);
        indexes.Add(curindex);
        idirs.Add(indexdirection);
        alertnesses.Add(alertness);
        lastplayerpositions.Add(lastplayerposition);
        previousdelays.Add(currentdelay);

        // At 50 physics steps a second, 5.5 seconds gives 275, so each list is capped at 274
        // entries, oldest first out.
        if (positions.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            positions.RemoveAt(0);
        }
        if (rotations.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            rotations.RemoveAt(0);
        }
        if (indexes.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            indexes.RemoveAt(0);
        }
        if (idirs.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            idirs.RemoveAt(0);
        }
        if (alertnesses.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            alertnesses.RemoveAt(0);
        }
        if (lastplayerpositions.Count > Mathf.RoundToInt(50f*secondstorewind) - 1)
        {
            lastplayerpositions.RemoveAt(0);
        }
        if (previousdelays.Count > Mathf.RoundToInt(50f * secondstorewind) - 1)
        {
            previousdelays.RemoveAt(0);
        }
    }

    /// <summary>
    /// Takes a step backwards using the record - used for rewinding
    /// </summary>
    private void StepBackwards()
    {
        // if there is no record, stop rewinding and flush everything to prevent bugs
        if (positions.Count == 0 || rotations.Count == 0 || indexes.Count == 0 || idirs.Count == 0 || alertnesses.Count == 0 || lastplayerpositions.Count == 0 || previousdelays.Count == 0)
        {
            positions.Clear();
            rotations.Clear();
            indexes.Clear();
            idirs.Clear();
            alertnesses.Clear();
            lastplayerpositions.Clear();
            previousdelays.Clear();
            timeflow = 1f;
        }
        else
        {
            if (positions.Count > 0)
            {
                rbody.position = positions[positions.Count - 1];
                positions.RemoveAt(positions.Count - 1);
            }
            if (rotations.Count > 0)
            {
                rbody.rotation = rotations[rotations.Count - 1];
                rotations.RemoveAt(rotations.Count - 1);
            }
            if (indexes.Count > 0)
            {
                curindex = indexes[indexes.Count - 1];
                indexes.RemoveAt(indexes.Count - 1);
            }
            if (idirs.Count > 0)
            {
                indexdirection = idirs[idirs.Count - 1];
                idirs.RemoveAt(idirs.Count - 1);
            }
            if (alertnesses.Count > 0)
            {
                alertness = alertnesses[alertnesses.Count - 1];
                alertnesses.RemoveAt(alertnesses.Count - 1);
            }
            if (lastplayerpositions.Count > 0)
            {
                lastplayerposition = lastplayerpositions[lastplayerpositions.Count - 1];
                lastplayerpositions.RemoveAt(lastplayerpositions.Count - 1);
            }
            if (previousdelays.Count > 0)
            {
                currentdelay = previousdelays[previousdelays.Count - 1];
                previousdelays.RemoveAt(previousdelays.Count - 1);
            }
        }
    }

    



    //
    //
    // behaviours
    //
    //

    /// <summary>
    /// Handles movement between nodes, and delays while waiting at them.
    /// </summary>
    void NodeFollow()
    {
        if (nodes[curindex] != null)
        {
            Vector3 diff = nodes[curindex].transform.position - rbody.position;
            diff.y = 0;
            // A squared distance of 0.2 means within about 0.45 units the guard counts as having
            // reached the node.
            if (diff.sqrMagnitude > 0.2f)
            {
                Movement(diff.normalized);
                ViewRotation(diff.normalized);
            }
            else
            {
                // stop and wait at node
                currentdelay -= Time.fixedDeltaTime;
                if (currentdelay < 0)
                {
                    curindex += indexdirection;
                    ClampIndex();

                    // A shorter delays array is allowed; nodes past its end get no wait.
                    if (delays.Length >= curindex+1)
                        currentdelay = delays[curindex];
                    else
                        currentdelay = 0f;
                }
            }
        }
        else
        {
            // if node is missing, increment index and do nothing
            curindex += indexdirection;
            ClampIndex();
        }
    }

    /// <summary>
    /// Determines what to change the index to when it goes out of range
    /// </summary>
    void ClampIndex()
    {
        // Loop wraps to the other end; Reversible stays on the end node and turns around, so that
        // node is visited twice in a row.
        if (curindex >= nodes.Length)
        {
            // go back to start since it is reached the end
            if (nodebehaviour == FollowType.Loop)
            {
                curindex = 0;
            }
            else if (nodebehaviour == FollowType.Reversible)
            {
                curindex = nodes.Length - 1;
                indexdirection = -1;
            }
        }
        else if (curindex < 0)
        {
            // start at end if reached the 'start'
            if (nodebehaviour == FollowType.Loop)
            {
                curindex = nodes.Length - 1;
            }
            else if (nodebehaviour == FollowType.Reversible)
            {
                curindex = 0;
                indexdirection = 1;
            }
        }
    }

    /// <summary>
    /// Causes the guard to chase the player from the last known position
    /// </summary>
    void Chase()
    {
        // Vector3.zero marks "never seen", so a player actually seen at the world origin is not
        // chased.
        if (lastplayerposition != Vector3.zero)
        {
            Vector3 diff = lastplayerposition - rbody.position;
            diff.y = 0;
            // diff is not normalised here, so the chase input grows with distance, unlike
            // NodeFollow.
            Movement(diff, 2.5f);
            ViewRotation(diff);
        }
    }

    /// <summary>
    /// Causes the guard to look around
    /// </summary>
    void LookAround()
    {
        if (Time.time > lookaroundnext)
        {
            lookaroundtarget = Quaternion.Euler(0f, 35f, 0f) * rbody.rotation;
            lookaroundnext = Time.time + lookaroundtimer;
        }
        // The Slerp factor starts near 1 and falls to 0 as the timer runs out.
        rbody.MoveRotation(Quaternion.Slerp(rbody.rotation, lookaroundtarget, (lookaroundnext - Time.time) / lookaroundtimer));
    }



    //
    //
    // other
    //
    //

    /// <summary>
    /// Changes the guard's colour based on the alertness value
    /// </summary>
    private void ColourChange()
    {
        // Alertness 50 gives the colour halfway between the calm and alert colours.
        Color col = Color.Lerp(mincolour, maxcolour, alertness / 100f);
        if (timeflow < 0f)
        {
            col = rewindcolour;
        }
        render.material.SetColor("_Color", col);
        // Only the view cone gets the 0.1 alpha; the body colour is set before the alpha is
        // changed.
        col.a = 0.1f;
        viewrender.material.SetColor("_TintColor", col);
    }
}

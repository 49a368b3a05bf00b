using UnityEngine;

/// <summary>
/// Base class of the player and the guards: walks and turns the object's rigidbody
/// </summary>
public class Mover : MonoBehaviour {

    /// <value>Walking speed, in units per second</value>
    public float walkspeed = 4f;

    /// <value>The object's rigidbody, saved for efficiency</value>
    protected Rigidbody rbody;

    // Used for initialization of objects
    protected virtual void Start()
    {
        rbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Moves the body along the direction over this physics step at walking speed
    /// </summary>
    /// <param name="direction">Direction of movement, zero to stand still</param>
    protected void Movement(Vector3 direction)
    {
        Movement(direction, 1f);
    }

    /// <summary>
    /// Moves the body along the direction over this physics step at walking speed times speed
    /// </summary>
    /// <param name="direction">Direction of movement; its length scales the step</param>
    /// <param name="speed">Multiple of the walking speed</param>
    protected void Movement(Vector3 direction, float speed)
    {
        rbody.MovePosition(rbody.position + direction * walkspeed * speed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Turns the body to face the direction
    /// </summary>
    /// <param name="direction">Direction to face</param>
    protected void ViewRotation(Vector3 direction)
    {
        rbody.MoveRotation(Quaternion.LookRotation(direction));
    }
}

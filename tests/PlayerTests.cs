using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Moving along the camera's horizontal axis comes out northeast, because the camera sits
    /// toward +x and -z of the player, so its right points that way.
    /// </summary>
    private static readonly Vector3 northeast = new Vector3(1f, 0f, 1f).normalized;

    /// <summary>
    /// Loads level 1, holds the given axis (and the other one, if named) at 1 for 10 frames, and
    /// returns where the player ends up.
    /// </summary>
    private static Vector3 Walk(string axis, string other = null)
    {
        Play.Load(1);
        Input.axes[axis] = 1f;
        if (other != null)
        {
            Input.axes[other] = 1f;
        }
        Play.Frames(10);
        Input.Clear();
        return Play.Get("Player").position;
    }

    [Fact]
    public void ThePlayerWalksByTheJoystickAndTheKeyboardTurnedToTheCamera()
    {
        // Ten frames at full tilt cover 0.8 units, 0.08 a frame, from the start at (0, 1, 0).
        Play.Near(new Vector3(0f, 1f, 0f) + northeast * 0.8f, Walk("Horizontal"));
        Play.Near(new Vector3(0f, 1f, 0f) + northeast * 0.8f, Walk("KeyHorizontal"));
        // the keyboard is read only while the joystick axes rest
        Play.Near(new Vector3(0f, 1f, 0f) + northeast * 0.8f, Walk("Horizontal", "KeyVertical"));
    }

    [Fact]
    public void ThePlayerTurnsToTheViewAxesAndToTheMouseOnTheGround()
    {
        Play.Load(1);
        Transform player = Play.Get("Player");
        // A full ViewHorizontal turns the player northeast within one frame.
        Input.axes["ViewHorizontal"] = 1f;
        Play.Frames(1);
        Play.Near(northeast, player.forward);
        Input.Clear();
        // The mouse sits at the left edge of the 800 by 600 screen, halfway up, and the ray is
        // taken from the camera before the frame in which the player turns.
        Input.mousePosition = new Vector3(0f, 300f, 0f);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Play.Frames(1);
        // The ray reaches height 0.5 at t = (0.5 - origin.y) / direction.y; the player should face
        // that point, flattened onto the ground, without moving.
        Vector3 ground = ray.origin + ray.direction * ((0.5f - ray.origin.y) / ray.direction.y) - player.position;
        ground.y = 0f;
        Play.Near(ground.normalized, player.forward);
        Play.Near(new Vector3(0f, 1f, 0f), player.position);
    }

    [Fact]
    public void EscapeInTheLevelReturnsToTheSplash()
    {
        Play.Load(1);
        // Escape starts a fade back to scene 0, which Settle runs to its end.
        Input.keys.Add(KeyCode.Escape);
        Play.Frames(1);
        Input.Clear();
        Play.Settle();
        Assert.Equal(0, Application.loadedLevel);
    }

    /// <summary>
    /// Holds Fire for one frame and returns the first object named Projectile(Clone), or null if
    /// none was made.
    /// </summary>
    private static GameObject Fire()
    {
        Input.buttons.Add("Fire");
        Play.Frames(1);
        Input.Clear();
        return GameObject.Find("Projectile(Clone)");
    }

    [Fact]
    public void AShotLeavesOneUnitAheadAndTheGlowBarRefillsOverThreeSeconds()
    {
        Play.Load(1);
        Transform bar = Play.Get("Player").FindChild("GlowBar");
        GameObject shot = Fire();
        // The shot starts one unit ahead at (0, 1, 1) and has already moved one physics step at
        // its velocity of 20 units a second north.
        Play.Near(new Vector3(0f, 1f, 1f) + shot.GetComponent<Rigidbody>().velocity * Time.fixedDeltaTime, shot.transform.position);
        Play.Near(new Vector3(0f, 0f, 20f), shot.GetComponent<Rigidbody>().velocity);
        // Firing empties the glow bar. With Fire held, 75 frames refill a quarter of it, and its
        // centre sits 0.125, half that height, below 0.8, so the bar's top stays at 0.8.
        Assert.True(bar.localScale.y < 0.01f);
        Input.buttons.Add("Fire");
        Play.Frames(75);
        Assert.Equal(0.25f, bar.localScale.y, 0.01f);
        Assert.Equal(0.8f - 0.125f, bar.localPosition.y, 0.01f);
        Play.Frames(74);
        // Fire is still held, yet only one shot exists after 149 frames; a second appears within 3
        // more frames, and the bar is nearly empty again.
        Assert.Single(Engine.objects, o => o.name == "Projectile(Clone)");
        Play.Frames(3);
        Assert.Equal(2, Engine.objects.Count(o => o.name == "Projectile(Clone)"));
        Assert.True(bar.localScale.y < 0.05f);
    }

    [Fact]
    public void AShotTurnsUpToTenDegreesTowardAGuardWithinFifteenUnits()
    {
        Play.Load(1);
        // From the shot's start at (0, 1, 1), the guard at (1.5, 8) lies atan(1.5 / 7), about 12
        // degrees, east of north, so the turn is capped at 10 degrees.
        Play.Place("Guard", 1.5f, 8f);
        Vector3 velocity = Fire().GetComponent<Rigidbody>().velocity;
        Assert.Equal(10f, Vector3.Angle(Vector3.forward, velocity), 1);
        Assert.True(velocity.x > 0f);
    }

    [Fact]
    public void TheShotCarriesItsPiecesPastThePlayerAndLayerTwoUntilItsTimeIsUp()
    {
        Play.Load(1);
        Transform shot = Fire().transform;
        // At (0, 4) the player stands in the shot's path, and the shot carries on past it. Its
        // pieces, now unparented, lie between z 5 and the shot.
        Play.Place("Player", 0f, 4f);
        Play.Frames(60);
        Assert.NotNull(Play.Get("Artefact 1"));
        foreach (Transform piece in Engine.objects.Where(o => o.name.StartsWith("Piece")).Select(o => o.transform))
        {
            Assert.Null(piece.parent);
            Assert.InRange(piece.position.z, 5f, shot.position.z);
        }
        // The shot still exists 249 frames after firing and is gone 3 frames later.
        Play.Frames(188);
        Assert.NotNull(GameObject.Find("Projectile(Clone)"));
        Play.Frames(3);
        Assert.Null(GameObject.Find("Projectile(Clone)"));
    }

    [Fact]
    public void AShotThatMeetsAWallGoesAndItsPiecesScatterShrinkAndGo()
    {
        Play.Load(1);
        // Fired north from (2, 0), the shot meets a wall within 6 frames.
        Play.Place("Player", 2f, 0f);
        Fire();
        Play.Frames(6);
        Assert.Null(GameObject.Find("Projectile(Clone)"));
        GameObject[] pieces = Engine.objects.Where(o => o.name.StartsWith("Piece")).ToArray();
        Assert.Equal(3, pieces.Length);
        // The three pieces fly off faster than 5 units a second. Piece 0's scale drops by 0.01 in
        // a frame, and within 80 frames all the pieces are gone.
        Assert.All(pieces, p => Assert.True(p.GetComponent<Rigidbody>().velocity.magnitude > 5f));
        float scale = pieces[0].transform.localScale.x;
        Play.Frames(1);
        Assert.Equal(scale - 0.01f, pieces[0].transform.localScale.x, 4);
        Play.Frames(80);
        Assert.DoesNotContain(Engine.objects, o => o.name.StartsWith("Piece"));
    }
}

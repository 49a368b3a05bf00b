/*
 * Drives level 1 through Play, placing the player and the guard, stepping frames and reading the
 * guard's position, facing, body colour and view-cone mesh, along with the fade its reach starts.
 * Each test begins with Play.Load, because the engine's objects, input and fade state are shared
 * between tests.
 */
using UnityEngine;
using Xunit;

public class GuardTests
{
    /// <summary>
    /// The body colour while the guard patrols unalerted; the rewind test expects it again once the
    /// retracing ends.
    /// </summary>
    private static readonly Color calm = new Color(0.9f, 0.88f, 0.25f);
    /// <summary>
    /// The body colour while the guard retraces its steps after a hit.
    /// </summary>
    private static readonly Color rewind = new Color(0.36f, 0.8f, 0.75f);

    /// <summary>
    /// Loads the level with the player out of the guard's sight, the guard 1 unit short of node 1
    /// </summary>
    private static Transform NearNodeOne(FollowType behaviour)
    {
        Play.Load(1);
        Play.Get("Guard").GetComponent<GuardController>().nodebehaviour = behaviour;
        // At (-10, -10) the player is out of sight, so the guard keeps patrolling.
        Play.Place("Player", -10f, -10f);
        // From (4, -3) the guard walks south and stands at z -3.56 after 30 frames; the next 60
        // frames cover one wait there.
        Play.Place("Guard", 4f, -3f);
        Play.Frames(30);
        Play.Near(new Vector3(4f, 1f, -3.56f), Play.Get("Guard").position, 0.05f);
        Play.Frames(60);
        return Play.Get("Guard");
    }

    [Fact]
    public void AReversibleGuardWaitsAtTheEndNodeTwiceThenWalksBack()
    {
        Transform guard = NearNodeOne(FollowType.Reversible);
        // A reversible guard is still at the node after one 60-frame wait, and heads back north
        // (+z) only after a second one.
        Play.Near(new Vector3(4f, 1f, -3.56f), guard.position, 0.05f);
        Play.Frames(60);
        Assert.True(guard.position.z > -3.3f);
        Play.Near(Vector3.forward, guard.forward);
    }

    [Fact]
    public void ALoopingGuardWaitsOnceThenGoesOnToTheFirstNode()
    {
        Transform guard = NearNodeOne(FollowType.Loop);
        // After the same 60 frames, a looping guard has already turned north toward the first
        // node.
        Assert.True(guard.position.z > -3.3f);
        Play.Near(Vector3.forward, guard.forward);
    }

    [Fact]
    public void ASeenPlayerAlertsTheGuardUntilItChasesThenItLooksAroundAndPatrols()
    {
        Play.Load(1);
        Play.Frames(1);
        Transform guard = Play.Get("Guard");
        // At (3, 3) the guard sees the player, and within 3 frames the body's red and green fall
        // below the calm colour.
        Play.Place("Player", 3f, 3f);
        Play.Frames(3);
        Color colour = Play.Colour("Body");
        Assert.True(colour.r < calm.r && colour.g < calm.g);
        Vector3 before = guard.position;
        Play.Frames(2);
        // While chasing, the guard moves more than 0.3 units toward lower z in just 2 frames.
        Assert.True(before.z - guard.position.z > 0.3f);
        Play.Place("Player", -10f, -10f);
        Play.Frames(2);
        Vector3 still = guard.position, facing = guard.forward;
        // With the player gone, the guard stands still for these frames but turns, then walks on
        // within 20 more.
        Play.Frames(3);
        Play.Near(still, guard.position);
        Assert.True(Vector3.Angle(facing, guard.forward) > 1f);
        Play.Frames(20);
        Assert.True((guard.position - still).magnitude > 0.3f);
    }

    [Fact]
    public void APlayerBehindTheWallIsNotSeen()
    {
        Play.Load(1);
        // In the level as loaded the wall hides the player, so after 20 frames the body still has
        // the calm colour.
        Play.Frames(20);
        Assert.Equal(calm, Play.Colour("Body"));
    }

    [Fact]
    public void AHitGuardRetracesItsStepsInTheRewindColourThenGoesOn()
    {
        Play.Load(1);
        Play.Place("Player", 0f, 6f);
        // Facing east from (0, 6), the player waits 40 frames of the guard's patrol before firing.
        Play.Get("Player").rotation = Quaternion.Euler(0f, 90f, 0f);
        Play.Frames(40);
        Transform guard = Play.Get("Guard");
        Input.buttons.Add("Fire");
        // Fire stays held for up to 20 frames, until the hit turns the body to the rewind colour.
        for (int i = 0; i < 20 && !Play.Colour("Body").Equals(rewind); i++)
        {
            Play.Frames(1);
        }
        Input.Clear();
        Assert.Equal(rewind, Play.Colour("Body"));
        float z = guard.position.z;
        Play.Frames(1);
        // While retracing, the guard goes back 0.2 units in +z each frame.
        Assert.Equal(z + 0.2f, guard.position.z, 0.01f);
        for (int i = 0; i < 20 && Play.Colour("Body").Equals(rewind); i++)
        {
            Play.Frames(1);
        }
        // When the rewind colour ends, the guard stands at (4, 1, 8) in the calm colour, then
        // walks south again.
        Play.Near(new Vector3(4f, 1f, 8f), guard.position);
        Assert.Equal(calm, Play.Colour("Body"));
        Play.Frames(2);
        Assert.True(guard.position.z < 8f);
    }

    [Fact]
    public void TheGuardsReachReloadsTheLevelButNotWhileItRewinds()
    {
        Play.Load(1);
        Play.Frames(30);
        // SetTimeFlow(-5) makes the guard rewind, so placing the player in its reach at (4, 7)
        // starts no fade.
        Play.Get("Guard").GetComponent<GuardController>().SetTimeFlow(-5f);
        Play.Place("Player", 4f, 7f);
        Play.Frames(1);
        Assert.False(FadeInOut.fading);
        Play.Place("Player", 0f, 0f);
        // After ten frames away, the same spot in reach starts a fade, and the settled reload puts
        // the player back at (0, 1, 0).
        Play.Frames(10);
        Play.Place("Player", 4f, 7f);
        Play.Frames(1);
        Assert.True(FadeInOut.fading);
        Play.Settle();
        Play.Near(new Vector3(0f, 1f, 0f), Play.Get("Player").position);
    }

    [Fact]
    public void TheViewConeSpansTheViewAngleAndStopsAtTheWall()
    {
        Play.Load(1);
        // The vertices are read once, and the asserts after the next frame read this same array,
        // so they pass only if the guard writes the new cone into it in place.
        Vector3[] cone = Play.Get("Guard").FindChild("Viewcone").GetComponent<MeshFilter>().mesh.vertices;
        // Vertices 1 to 29 run from -35 to +35 degrees around -forward, 10 units out, in steps of
        // 70 / 28 = 2.5 degrees, so vertex 16 lies at -35 + 15 × 2.5 = 2.5 degrees.
        Assert.Equal(30, cone.Length);
        Play.Near(Quaternion.Euler(0f, -35f, 0f) * -Vector3.forward * 10f, cone[1]);
        Play.Near(Quaternion.Euler(0f, 35f, 0f) * -Vector3.forward * 10f, cone[29]);
        Play.Near(Quaternion.Euler(0f, 2.5f, 0f) * -Vector3.forward * 10f, cone[16]);
        // turned south toward the next node, its western edge meets the wall
        Play.Frames(1);
        // After one frame vertex 29 is cut to between 3 and 4 units, while vertex 1 keeps the full
        // range of 10.
        Assert.InRange(cone[29].magnitude, 3f, 4f);
        Assert.Equal(10f, cone[1].magnitude, 0.01f);
    }
}

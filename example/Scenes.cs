/*
 * Builds the two scenes as code: the splash at build index 0 and the level at 1, registered in
 * that order so the engine can call each builder by index when a pending load starts a frame. Each
 * builder creates objects through Make, which parents first and then sets local position and
 * scale, and attaches components, setting their fields before any Start runs. The level also makes
 * a projectile with three child pieces, takes it out of the live scene with Engine.Prefab and
 * hands it to the player as a template.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build's scenes, laid out in code as Unity's editor would save them: 0 the splash, 1 the level
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registers the scenes with the engine, in build order
    /// </summary>
    public static void Register()
    {
        // The call order gives the build indices, so Splash must stay first for the host's
        // LoadLevel(0).
        Engine.AddScene(Splash);
        Engine.AddScene(Level);
    }

    private static void Splash()
    {
        Make("Main Camera", new Vector3(0f, 1f, -10f), Vector3.one, "MainCamera").AddComponent<Camera>();
        Make("Splash", Vector3.zero, Vector3.one).AddComponent<Splash>();
    }

    private static void Level()
    {
        Make("Ground", Vector3.zero, new Vector3(24f, 1f, 24f), "Ground").AddComponent<Collider>();
        Make("Wall", new Vector3(2f, 1.5f, 4f), new Vector3(1f, 2f, 2f)).AddComponent<Collider>();

        GameObject projectile = Make("Projectile", Vector3.zero, Vector3.one * 0.3f);
        projectile.AddComponent<Rigidbody>();
        projectile.AddComponent<Collider>().isTrigger = true;
        projectile.AddComponent<Projectile>();
        for (int i = 1; i <= 3; i++)
        {
            // Scale 0.5 is local to the projectile, so each piece is 0.3 × 0.5 = 0.15 across in
            // the world.
            GameObject piece = Make("Piece " + i, Vector3.zero, Vector3.one * 0.5f, "Untagged", 0, projectile);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<ProjectileOrphan>();
        }
        // This must follow the parenting above, as Prefab finds what to remove through the
        // children.
        Engine.Prefab(projectile);

        GameObject player = Make("Player", new Vector3(0f, 1f, 0f), Vector3.one, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        player.AddComponent<PlayerController>().projectile = projectile;
        // The position is local to the player at (0, 1, 0), so the bar sits at (0, 1.8, 0) in the
        // world.
        Make("GlowBar", new Vector3(0f, 0.8f, 0f), new Vector3(0.2f, 0.5f, 0.2f), "Untagged", 0, player).AddComponent<Renderer>();

        Make("Text", Vector3.zero, Vector3.one, "Untagged", 0, Make("Canvas", Vector3.zero, Vector3.one)).AddComponent<Text>();

        Vector3 offset = new Vector3(6f, 10f, -6f);
        GameObject camera = Make("Main Camera", player.transform.position + offset, Vector3.one, "MainCamera");
        // The camera starts at (6, 11, -6) and looks along (-6, -10, 6), straight back at the
        // player's starting position.
        camera.transform.rotation = Quaternion.LookRotation(-offset);
        camera.AddComponent<Camera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.player = player;
        follow.followposition = offset;

        GameObject guard = Make("Guard", new Vector3(4f, 1f, 8f), Vector3.one, "Guard");
        guard.AddComponent<Rigidbody>();
        guard.AddComponent<Collider>();
        GuardController controller = guard.AddComponent<GuardController>();
        controller.walkspeed = 2f;
        controller.nodebehaviour = FollowType.Reversible;
        controller.nodes = new[] { Make("Node 0", new Vector3(4f, 1f, 8f), Vector3.one), Make("Node 1", new Vector3(4f, 1f, -4f), Vector3.one) };
        controller.delays = new[] { 1f, 1f };
        Make("Body", Vector3.zero, Vector3.one, "Untagged", 0, guard).AddComponent<Renderer>();
        GameObject cone = Make("Viewcone", Vector3.zero, Vector3.one, "Untagged", 0, guard);
        // Turning 180 degrees about y makes the cone's forward the guard's backward, (0, 0, -1)
        // while the guard itself has no rotation.
        cone.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        cone.AddComponent<Renderer>();
        cone.AddComponent<MeshFilter>();
        cone.AddComponent<RayCone>();
        GameObject reach = Make("Reach", Vector3.zero, Vector3.one * 1.6f, "Untagged", 2, guard);
        reach.AddComponent<Collider>().isTrigger = true;
        reach.AddComponent<GuardReach>();

        Trigger("Artefact 1", new Vector3(0f, 1f, 6f), "Artefact").AddComponent<ArtefactPickup>();
        Trigger("Artefact 2", new Vector3(-6f, 1f, 2f), "Artefact").AddComponent<ArtefactPickup>();
        Trigger("Exit", new Vector3(-6f, 1f, -5f), "Untagged").AddComponent<ExitTrigger>();

        GameObject painting = Make("Painting", new Vector3(0f, 2f, 11.9f), new Vector3(2f, 1.5f, 0.1f));
        painting.AddComponent<Renderer>().materials = new[] { new Material("Frame"), new Material("Canvas") };
        painting.AddComponent<PaintingTint>();
    }

    private static GameObject Make(string name, Vector3 position, Vector3 scale, string tag = "Untagged", int layer = 0, GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        g.tag = tag;
        g.layer = layer;
        if (parent != null)
        {
            g.transform.parent = parent.transform;
        }
        g.transform.localPosition = position;
        g.transform.localScale = scale;
        return g;
    }

    private static GameObject Trigger(string name, Vector3 position, string tag)
    {
        // Pickups and the exit share a 0.8 size, layer 2 and a trigger collider, so the engine
        // reports their overlaps with the player's solid collider.
        GameObject g = Make(name, position, Vector3.one * 0.8f, tag, 2);
        g.AddComponent<Collider>().isTrigger = true;
        return g;
    }
}

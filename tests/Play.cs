using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start's scenes through the stand-in engine, as the start does
/// </summary>
static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    /// <summary>
    /// Lets any fade end, then loads the scene and runs its first frame with nothing held
    /// </summary>
    public static void Load(int level)
    {
        Settle();
        Input.Clear();
        Input.mousePosition = Vector3.zero;
        Application.LoadLevel(level);
        Engine.Frame();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    public static void Settle()
    {
        while (FadeInOut.fading)
        {
            Engine.Frame();
        }
    }

    public static Transform Get(string name)
    {
        return GameObject.Find(name)?.transform;
    }

    public static void Place(string name, float x, float z)
    {
        Get(name).position = new Vector3(x, 1f, z);
    }

    public static Color Colour(string name, string property = "_Color", int material = 0)
    {
        return Get(name).GetComponent<Renderer>().materials[material].GetColor(property);
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
    }
}

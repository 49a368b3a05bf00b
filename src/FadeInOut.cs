/*
 * Fades the screen to a colour, loads a level, then fades back, using one lazily created object
 * that survives level loads. ReloadLevel, NextLevel and LoadLevel each start the Fade coroutine on
 * that object. Each returns at once while a fade is running, so only one fade runs at a time. The
 * static fading flag is read by the guard and player scripts to pause their logic during a fade.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour {

    /// <value>Static instance variable</value>
    private static FadeInOut _instance = null;

    /// <value>Required for default shader</value>
    private Material _material = new Material("Shader \"Plane/No zTest\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } BindChannels { Bind \"Color\",color } } } }");

    /// <value>FadeInOut static instance</value>
    private static FadeInOut instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("FadeInOut").AddComponent<FadeInOut>();
                // Keeping the object across loads keeps the coroutine alive through the LoadLevel
                // call inside Fade, so the fade-in half can still run.
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    /// <value>If a fade is currently happening</value>
    public static bool fading
    {
        get
        {
            return instance._fading;
        }
        private set
        {
            instance._fading = value;
        }
    }
    /// <value>True if currently undertaking a fade operation</value>
    private bool _fading = false;



    //
    //
    // Drawing
    //
    //

    private void DrawQuad(Color colour)
    {
        _material.SetPass(0);
        GL.PushMatrix();
        // The orthographic projection maps 0..1 to the whole viewport, so the four corners below
        // cover the screen.
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);
        GL.Color(colour);
        GL.Vertex3(0, 0, -1);
        GL.Vertex3(0, 1, -1);
        GL.Vertex3(1, 1, -1);
        GL.Vertex3(1, 0, -1);
        GL.End();
        GL.PopMatrix();
    }

    // main coroutine
    private IEnumerator Fade(float duration, Color colour, int levelindex)
    {
        FadeInOut.fading = true;

        // fade out

        float startalpha = 0.0f;
        float endalpha = 1.0f;
        float alphadelta = endalpha - startalpha;
        float t = 0.0f;

        while (t < duration)
        {
            // Waiting for the end of the frame lets the quad be drawn over the already rendered
            // frame.
            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;
            // Alpha rises linearly, e.g. with duration 0.5 and t 0.25, alpha is 0.5. On the last
            // step t can pass duration, giving alpha just above 1.
            colour.a = startalpha + alphadelta * (t / duration);
            DrawQuad(colour);
        }

        // next level
        Application.LoadLevel(levelindex);

        // fade in

        startalpha = 1.0f;
        endalpha = 0.0f;
        alphadelta = endalpha - startalpha;
        t = 0.0f;

        while (t < duration)
        {
            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;
            // Here alpha is 1 - t/duration, so it falls toward 0 as the new level appears.
            colour.a = startalpha + alphadelta * (t / duration);
            DrawQuad(colour);
        }

        FadeInOut.fading = false;
    }

    public static void ReloadLevel()
    {
        if (fading)
            return;
        instance.StartCoroutine(instance.Fade(0.5f, Color.black, Application.loadedLevel));
    }

    public static void NextLevel()
    {
        if (fading)
            return;
        // The last index is levelCount - 1. With 3 levels, from level 2 the test 3 > 3 fails and
        // the main menu (index 0) loads.
        if (Application.levelCount > Application.loadedLevel + 1)
        {
            instance.StartCoroutine(instance.Fade(0.5f, Color.black, Application.loadedLevel + 1));
        }
        else
        {
            // otherwise load main menu
            instance.StartCoroutine(instance.Fade(0.5f, Color.black, 0));
        }
    }
    public static void LoadLevel(int i)
    {
        if (fading)
            return;
        // Loads only when i is at most levelCount - 1, otherwise nothing happens.
        if (Application.levelCount >= i + 1 )
        {
            instance.StartCoroutine(instance.Fade(0.5f, Color.black, i));
        }
    }
}

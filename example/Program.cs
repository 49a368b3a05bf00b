// The start: does the Unity player's part for the stand-in engine. It registers the scenes, loads scene 0
// and runs frames from commands read on standard input, one a line: "N input..." holds the inputs for N
// frames, then prints the scene. An input is Axis=value, mouse=x,y, click, Fire or a KeyCode name.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Application.LoadLevel(0);
Engine.Frame();
Print();
string line;
while (Engine.running && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || !int.TryParse(words[0], out int frames))
    {
        Console.WriteLine("usage: N [Axis=value] [mouse=x,y] [click] [Fire] [KeyCode]...");
        continue;
    }
    Input.Clear();
    foreach (string word in words.Skip(1))
    {
        string[] pair = word.Split('=');
        if (pair[0] == "mouse")
        {
            float[] xy = pair[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Input.mousePosition = new Vector3(xy[0], xy[1], 0f);
        }
        else if (pair.Length == 2)
        {
            Input.axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
        }
        else if (word == "click")
        {
            Input.mouseButtons.Add(0);
        }
        else if (word == "Fire")
        {
            Input.buttons.Add(word);
        }
        else if (Enum.TryParse(word, out KeyCode key))
        {
            Input.keys.Add(key);
        }
        else
        {
            Console.WriteLine("unknown input: " + word);
        }
    }
    for (int i = 0; i < frames && Engine.running; i++)
    {
        Engine.Frame();
    }
    Print();
}

/// <summary>
/// Prints the time, the level, the fade, and each object in the scene with what is set on it
/// </summary>
static void Print()
{
    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:F2}  level {1}  fading {2}", Time.time, Application.loadedLevel, FadeInOut.fading));
    foreach (GameObject g in Engine.objects)
    {
        string text = "  " + g.name + " at " + g.transform.position + " scale " + g.transform.localScale;
        if (g.GetComponent<Mover>() != null)
        {
            text += " facing " + g.transform.forward;
        }
        foreach (Material m in g.GetComponent<Renderer>()?.materials ?? new Material[0])
        {
            text += " [" + m.name + ": " + m + "]";
        }
        if (g.GetComponent<Text>() != null)
        {
            text += " \"" + g.GetComponent<Text>().text + "\"";
        }
        if (g.GetComponent<MeshFilter>() != null)
        {
            text += " vertices " + string.Join(" ", g.GetComponent<MeshFilter>().mesh.vertices);
        }
        Console.WriteLine(text);
    }
    if (!Engine.running)
    {
        Console.WriteLine("quit");
    }
}

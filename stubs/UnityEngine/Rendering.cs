// Stand-in for Unity's engine (UnityEngine, UnityEngine.UI), not Unity itself: it draws nothing, but keeps what is set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// Unlike Unity, whose materials property returns a copy and whose material getter gives
        /// the renderer its own instance, this stub has one shared array, so a change to an element
        /// stays on the renderer.
        /// </summary>
        public Material[] materials = { new Material("Default") };

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    /// <summary>
    /// Keeps the shader properties set on it
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(string contents)
        {
            name = contents;
        }

        public bool SetPass(int pass) { return true; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetInt(string name, int value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public int GetInt(string name) { return properties.TryGetValue(name, out object v) ? (int)v : 0; }

        /// <value>The properties set, as name=value</value>
        public override string ToString()
        {
            return string.Join(" ", properties.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
    }

    /// <summary>
    /// Immediate drawing; nothing is drawn
    /// </summary>
    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}

// Stand-in for Unity's engine (UnityEngine), not Unity itself: time, input, scenes and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return Engine.step; } }
        public static float fixedDeltaTime { get { return Engine.step; } }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// The input state, which the host sets
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static Vector3 mousePosition;

        public static bool anyKey { get { return keys.Count + buttons.Count + mouseButtons.Count > 0; } }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }

        /// <summary>
        /// Lets go of every axis, key and button; the mouse stays where it is
        /// </summary>
        public static void Clear()
        {
            axes.Clear();
            keys.Clear();
            buttons.Clear();
            mouseButtons.Clear();
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static int levelCount { get { return Engine.scenes.Count; } }

        /// <summary>
        /// The scene at that index is built at the start of the next frame
        /// </summary>
        public static void LoadLevel(int index) { Engine.pending = index; }

        public static void Quit() { Engine.running = false; }
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Not part of Unity's API: the host's side of the stand-in, which registers the scenes and runs the frames
    /// </summary>
    public static class Engine
    {
        /// <value>The length of a frame and of a physics step, in seconds</value>
        internal const float step = 0.02f;
        internal static List<Action> scenes = new List<Action>();
        internal static List<GameObject> live = new List<GameObject>();
        internal static int pending = -1;
        private static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <value>False once Application.Quit is called</value>
        public static bool running = true;

        /// <value>The objects in the scene</value>
        public static IEnumerable<GameObject> objects { get { return live; } }

        /// <summary>
        /// Registers a scene at the next build index; build creates its objects
        /// </summary>
        public static void AddScene(Action build)
        {
            scenes.Add(build);
        }

        /// <summary>
        /// Takes an object and its children out of the scene, to be instantiated as a prefab
        /// </summary>
        public static GameObject Prefab(GameObject o)
        {
            foreach (Transform t in o.GetComponentsInChildren<Transform>())
            {
                live.Remove(t.gameObject);
            }
            return o;
        }

        /// <summary>
        /// Runs one frame: a pending scene load, FixedUpdate, the physics step, Update, LateUpdate,
        /// the coroutines waiting for the end of the frame, then destroyed objects leave and time moves on
        /// </summary>
        public static void Frame()
        {
            if (pending >= 0)
            {
                foreach (GameObject g in live.Where(g => !g.kept))
                {
                    g.destroyed = true;
                }
                live.RemoveAll(g => g.destroyed);
                Application.loadedLevel = pending;
                pending = -1;
                scenes[Application.loadedLevel]();
            }
            Send("FixedUpdate");
            PhysicsStep();
            Send("Update");
            Send("LateUpdate");
            List<(MonoBehaviour owner, IEnumerator routine)> waiting = coroutines;
            coroutines = new List<(MonoBehaviour, IEnumerator)>();
            foreach ((MonoBehaviour owner, IEnumerator routine) c in waiting)
            {
                if (!c.owner.gameObject.destroyed && c.routine.MoveNext())
                {
                    coroutines.Add(c);
                }
            }
            live.RemoveAll(g => g.destroyed);
            Time.time += step;
        }

        internal static List<T> Live<T>() where T : Component
        {
            return live.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine));
            }
        }

        /// <summary>
        /// Starts the scripts that have not started, then sends the message to every script
        /// </summary>
        private static void Send(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.gameObject.destroyed))
            {
                Call(b, message, null);
            }
        }

        /// <summary>
        /// Moves the bodies, then tells both objects of each pair that begins to overlap, one of them a trigger
        /// </summary>
        private static void PhysicsStep()
        {
            foreach (Rigidbody r in Live<Rigidbody>())
            {
                r.position += r.velocity * step;
            }
            List<Collider> colliders = Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter", b);
                            b.gameObject.SendMessage("OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// Calls a script's method by name, private and protected ones too, if it has one;
        /// an exception in it is written out and the frame goes on
        /// </summary>
        internal static void Call(MonoBehaviour b, string name, object value)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(b.GetType(), name)] = m;
            }
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}

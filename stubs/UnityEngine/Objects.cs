// Stand-in for Unity's engine (UnityEngine), not Unity itself: objects, components, transforms and scripts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Marks a game object and its children to leave the scene at the end of the frame
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity's Destroy also takes a component and removes only it; here anything but a
            // GameObject fails this cast.
            GameObject g = (GameObject)obj;
            g.destroyed = true;
            foreach (Transform child in g.transform.children)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Clones a game object with its children and their components, fields copied, into the scene
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity also clones from a component and returns the clone's matching component; this
            // stub accepts only a GameObject.
            return (T)(Object)((GameObject)(Object)original).Clone();
        }

        /// <summary>
        /// Keeps the object (or the object of a component) through scene loads
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            // Only this object is marked, and a scene load drops every live object that is not, so
            // its children are lost; Unity keeps the whole hierarchy of a root object.
            g.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool destroyed;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The components of this object and of all below it
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            IEnumerable<T> found = components.OfType<T>();
            foreach (Transform child in transform.children)
            {
                found = found.Concat(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the method of that name on every script of this object
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message no script handles is ignored here, while Unity's SendMessage logs an error
            // by default.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(b, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.live.FirstOrDefault(g => g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.live.Where(g => g.tag == tag).ToArray();
        }

        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name + "(Clone)");
            clone.tag = tag;
            clone.layer = layer;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component copy = c.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                GameObject part = child.gameObject.Clone();
                part.name = child.gameObject.name;
                part.transform.SetParent(clone.transform, false);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            // References held in fields are copied as they are, so one pointing into the
            // original's hierarchy still points there, while Unity's Instantiate redirects it to
            // the matching clone.
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now, then on at the end of each frame while this object lives
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        private Transform parenttransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform root { get { return parent == null ? this : parent.root; } }

        /// <summary>
        /// Setting the parent keeps the world position, rotation and scale; null detaches
        /// </summary>
        public Transform parent
        {
            get { return parenttransform; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newparent, bool worldstays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parenttransform?.children.Remove(this);
            parenttransform = newparent;
            newparent?.children.Add(this);
            if (worldstays)
            {
                position = p;
                rotation = r;
                localScale = newparent == null ? s : Vector3.Scale(s, Inverse(newparent.lossyScale));
            }
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            return Vector3.Scale(Inverse(lossyScale), Quaternion.Inverse(rotation) * (point - position));
        }

        private static Vector3 Inverse(Vector3 v)
        {
            return new Vector3(1f / v.x, 1f / v.y, 1f / v.z);
        }
    }
}

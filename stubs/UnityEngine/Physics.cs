// Stand-in for Unity's engine (UnityEngine), not Unity itself: bodies, box colliders, raycasts and the camera.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A body of mass 1 that moves by its velocity each physics step, with no gravity and no collision response
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// A force applied over one physics step
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }

        public void MovePosition(Vector3 target)
        {
            position = target;
        }

        public void MoveRotation(Quaternion target)
        {
            rotation = target;
        }
    }

    /// <summary>
    /// An axis-aligned box around its object's position, as large as its object's scale
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;

        internal Vector3 min { get { return transform.position - Half(); } }
        internal Vector3 max { get { return transform.position + Half(); } }

        private Vector3 Half()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
        }

        internal bool Overlaps(Collider o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        /// <summary>
        /// The distance along the ray to the box, or -1 if it is missed or holds the ray's origin
        /// </summary>
        internal float Cast(Ray ray, float maxDistance)
        {
            float near = 0f, far = maxDistance;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] > lo[i] && o[i] < hi[i];
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return inside || near > far ? -1f : near;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// Every collider along the ray, nearest first, but those on layer 2 (Ignore Raycast) and those holding the origin
        /// </summary>
        private static RaycastHit[] Cast(Ray ray, float maxDistance)
        {
            return Engine.Live<Collider>()
                .Where(c => c.gameObject.layer != 2)
                .Select(c => new RaycastHit { collider = c, distance = c.Cast(ray, maxDistance) })
                .Where(h => h.distance >= 0f)
                .Select(h => new RaycastHit { collider = h.collider, distance = h.distance, point = ray.origin + ray.direction * h.distance })
                .OrderBy(h => h.distance)
                .ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            RaycastHit[] hits = Cast(ray, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray, float.PositiveInfinity);
        }
    }

    /// <summary>
    /// A perspective camera of 60 degrees' vertical field of view on a screen of 800 by 600 pixels
    /// </summary>
    public class Camera : Component
    {
        /// <value>The camera of the live object tagged "MainCamera"</value>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(30f * Mathf.Deg2Rad) / 300f;
            Vector3 d = new Vector3((position.x - 400f) * h, (position.y - 300f) * h, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}

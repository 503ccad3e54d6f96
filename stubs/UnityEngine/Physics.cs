// Stand-in for Unity's physics (engine not available here): Physics.Raycast against the world boxes of active,
// enabled BoxColliders, and OnCollisionEnter/Exit or OnTriggerEnter/Exit sent when two boxes, one of them with a
// Rigidbody, start or stop overlapping. Bodies don't move by themselves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        internal Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>
    /// Only the collider is reported; Unity's hit also gives the point, normal and distance, which
    /// this stub never fills.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
                return b;
            }
        }
    }

    public class Rigidbody : Component { }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject
        {
            get
            {
                var body = collider.attachedRigidbody;
                return body != null ? body.gameObject : collider.gameObject;
            }
        }
    }

    public static class Physics
    {
        static Dictionary<long, bool> s_Contacts = new Dictionary<long, bool>();

        /// <summary>
        /// Only BoxColliders take part in raycasts and contacts; in Unity, sphere, capsule and mesh
        /// colliders collide and are hit by rays as well.
        /// </summary>
        static IEnumerable<Collider> Active() { return PlayerLoop.s_Colliders.Where(c => c.enabled && c is BoxCollider && c.gameObject.activeInHierarchy); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (var c in Active().ToArray())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The ray is tested against the axis-aligned world bounds, so a rotated box is hit
                // anywhere inside its enclosing box, while Unity tests the oriented box itself.
                var b = c.bounds;
                float near = 0f, far = best;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
                    if (Mathf.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || b.Contains(ray.origin)) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }
        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        // One physics step: the pairs that started or stopped touching get their messages.
        internal static void Simulate()
        {
            // Only the start and end of a contact are reported; Unity also sends OnCollisionStay
            // and OnTriggerStay on each physics step while two colliders keep touching.
            var colliders = Active().ToArray();
            var now = new Dictionary<long, bool>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a.bounds, b.bounds)) continue;
                    long key = Key(a, b);
                    now[key] = a.isTrigger || b.isTrigger;
                    if (!s_Contacts.ContainsKey(key)) entered.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            var gone = s_Contacts.Where(p => !now.ContainsKey(p.Key)).ToArray();
            var all = PlayerLoop.s_Colliders.ToArray();
            s_Contacts = now;
            foreach (var p in entered)
            {
                bool trigger = now[Key(p.Key, p.Value)];
                Notify(p.Key, p.Value, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
            }
            foreach (var p in gone)
            {
                var a = all.FirstOrDefault(c => c.m_InstanceID == (int)(p.Key >> 32));
                var b = all.FirstOrDefault(c => c.m_InstanceID == (int)p.Key);
                if (a != null && b != null) Notify(a, b, p.Value ? "OnTriggerExit" : "OnCollisionExit", p.Value);
            }
        }

        static long Key(Collider a, Collider b) { return ((long)a.m_InstanceID << 32) | (uint)b.m_InstanceID; }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static void Notify(Collider a, Collider b, string message, bool trigger)
        {
            Send(a, message, trigger ? (object)b : new Collision(b));
            Send(b, message, trigger ? (object)a : new Collision(a));
        }

        static void Send(Collider self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
                    if (!behaviour.m_Destroyed) PlayerLoop.Send(behaviour, message, arg);
        }

        internal static void Reset() { s_Contacts.Clear(); }
    }
}

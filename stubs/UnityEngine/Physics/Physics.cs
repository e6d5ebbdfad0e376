// Stand-in for Unity's UnityEngine.Physics and RaycastHit (engine stand-in: ray and overlap queries on collider shapes, trigger and collision messages; no dynamics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray and overlap queries by testing each enabled collider on an active object in
    /// turn. Simulate compares this step's overlapping collider pairs with the previous step's to
    /// send enter, stay and exit messages.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        static readonly uint[] s_IgnoredLayers = new uint[32];
        static HashSet<Pair> s_Pairs = new HashSet<Pair>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_IgnoredLayers[layer1] |= 1u << layer2; s_IgnoredLayers[layer2] |= 1u << layer1; }
            else { s_IgnoredLayers[layer1] &= ~(1u << layer2); s_IgnoredLayers[layer2] &= ~(1u << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_IgnoredLayers[layer1] & (1u << layer2)) != 0; }

        static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }
        static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (Live(c)) list.Add(c);
            return list;
        }

        static List<Collider> Query(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var list = LiveColliders();
            list.RemoveAll(c => (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers));
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            foreach (var c in Query(layerMask, queryTriggerInteraction))
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            // Hits are sorted nearest first here, whereas Unity's RaycastAll returns them in no
            // guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            foreach (var c in Query(layerMask, queryTriggerInteraction))
                if (SphereOverlaps(c, position, radius)) result.Add(c);
            return result.ToArray();
        }

        static bool SphereOverlaps(Collider c, Vector3 center, float radius)
        {
            float d2 = (c.ClosestPoint(center) - center).sqrMagnitude;
            return d2 <= 0f || d2 < radius * radius;
        }

        static bool StrictIntersects(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static bool Overlaps(Collider a, Collider b)
        {
            var sa = a as SphereCollider;
            var sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float r = sa.worldRadius + sb.worldRadius;
                return (sa.worldCenter - sb.worldCenter).sqrMagnitude < r * r;
            }
            if (sa != null) return SphereOverlaps(b, sa.worldCenter, sa.worldRadius);
            if (sb != null) return SphereOverlaps(a, sb.worldCenter, sb.worldRadius);
            // Pairs without a sphere are tested only by their world-aligned bounding boxes, so
            // rotated boxes and meshes touch sooner than Unity's exact shape tests would report.
            return StrictIntersects(a.bounds, b.bounds);
        }

        struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider x, Collider y)
            {
                if (x.GetInstanceID() < y.GetInstanceID()) { a = x; b = y; } else { a = y; b = x; }
            }
            public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 397 ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            }
        }

        internal static void Simulate()
        {
            var cols = LiveColliders();
            var bounds = new Bounds[cols.Count];
            var bodies = new Rigidbody[cols.Count];
            for (int i = 0; i < cols.Count; i++) { bounds[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody; }

            var current = new HashSet<Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Unlike Unity, which sends trigger messages only when one of the two
                    // colliders has a Rigidbody, a trigger here reacts to any collider, even when
                    // neither has a body.
                    Collider a = cols[i], b = cols[j];
                    // Two solid colliders touch only where one of them moves with a non-kinematic body.
                    if (!a.isTrigger && !b.isTrigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!StrictIntersects(bounds[i], bounds[j]) || !Overlaps(a, b)) continue;
                    current.Add(new Pair(a, b));
                }
            }

            var previous = s_Pairs;
            s_Pairs = current;
            foreach (var p in previous)
            {
                if (current.Contains(p)) continue;
                Send(p.a, p.b, "Exit");
                Send(p.b, p.a, "Exit");
            }
            var enter = new List<Pair>();
            var stay = new List<Pair>();
            foreach (var p in current) (previous.Contains(p) ? stay : enter).Add(p);
            foreach (var p in enter) SendLive(p, "Enter");
            foreach (var p in stay) SendLive(p, "Stay");
        }

        static void SendLive(Pair p, string message)
        {
            if (!Live(p.a) || !Live(p.b)) { s_Pairs.Remove(p); return; }
            Send(p.a, p.b, message);
            if (Live(p.a) && Live(p.b)) Send(p.b, p.a, message);
        }

        // Sends OnTrigger<phase> with the other collider when either is a trigger, else OnCollision<phase> with a Collision.
        static void Send(Collider self, Collider other, string phase)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            var go = self.gameObject;
            bool trigger = self.isTrigger || other.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object value = trigger ? (object)other : new Collision { collider = other };
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            var body = self == null ? null : self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, go) && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 min = local.min, max = local.max;
            var b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return b;
        }

        internal static bool RaySlab(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = d[i] > 0f ? -1f : 1f; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
            distance = tmin;
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }
    }
}

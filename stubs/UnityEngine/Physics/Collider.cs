// Stand-in for Unity's 3D colliders (engine stand-in: world shapes for raycasts, overlaps and triggers; no physics engine).
namespace UnityEngine
{
    /// <summary>
    /// Gives colliders their shapes for Physics queries: each subclass overrides WorldBounds,
    /// ClosestPointOnShape and RaycastShape. The base versions treat the collider as a point at its
    /// Transform that no ray hits.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        public Vector3 ClosestPoint(Vector3 position) { return ClosestPointOnShape(position); }
        internal virtual Vector3 ClosestPointOnShape(Vector3 position) { return transform.position; }

        internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 n;
            if (!RaycastShape(ray.origin, ray.direction, maxDistance, out t, out n)) return false;
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, normal = n, distance = t, m_Collider = this };
            return true;
        }

        internal bool RaycastLocalBox(Vector3 origin, Vector3 direction, Vector3 center, Vector3 size, float maxDistance, out float distance, out Vector3 normal)
        {
            var w2l = transform.worldToLocalMatrix;
            var o = w2l.MultiplyPoint3x4(origin);
            var d = w2l.MultiplyVector(direction);
            var half = size * 0.5f;
            Vector3 ln;
            normal = Vector3.zero;
            if (!Physics.RaySlab(o, d, center - half, center + half, maxDistance, out distance, out ln)) return false;
            normal = w2l.transpose.MultiplyVector(ln).normalized;
            return true;
        }

        internal Vector3 ClosestPointOnLocalBox(Vector3 position, Vector3 center, Vector3 size)
        {
            var p = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            var half = size * 0.5f;
            var c = new Vector3(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y), Mathf.Clamp(p.z, center.z - half.z, center.z + half.z));
            return c == p ? position : transform.localToWorldMatrix.MultiplyPoint3x4(c);
        }
    }

    /// <summary>
    /// Unlike Unity's SphereCollider, the center here is only serialized: no public center property
    /// reads or sets it.
    /// </summary>
    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal Vector3 worldCenter { get { return transform.TransformPoint(m_Center); } }
        internal float worldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds WorldBounds() { return new Bounds(worldCenter, Vector3.one * (2f * worldRadius)); }

        internal override Vector3 ClosestPointOnShape(Vector3 position)
        {
            var c = worldCenter;
            var r = worldRadius;
            var off = position - c;
            return off.sqrMagnitude <= r * r ? position : c + off.normalized * r;
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var c = worldCenter;
            float r = worldRadius;
            var oc = origin - c;
            float b = Vector3.Dot(oc, direction);
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            normal = (origin + direction * t - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds WorldBounds() { return Physics.TransformBounds(new Bounds(m_Center, m_Size), transform.localToWorldMatrix); }
        internal override Vector3 ClosestPointOnShape(Vector3 position) { return ClosestPointOnLocalBox(position, m_Center, m_Size); }
        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            return RaycastLocalBox(origin, direction, m_Center, m_Size, maxDistance, out distance, out normal);
        }
    }

    /// <summary>
    /// Unlike Unity's MeshCollider, sharedMesh here can only be set, and there is no convex option.
    /// </summary>
    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_SharedMesh;

        public Mesh sharedMesh { set { m_SharedMesh = value; } }

        internal override Bounds WorldBounds()
        {
            return m_SharedMesh != null ? Physics.TransformBounds(m_SharedMesh.bounds, transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>
        /// Closest points come from the mesh's local bounding box, not from the mesh surface as in
        /// Unity.
        /// </summary>
        internal override Vector3 ClosestPointOnShape(Vector3 position)
        {
            return m_SharedMesh != null ? ClosestPointOnLocalBox(position, m_SharedMesh.bounds.center, m_SharedMesh.bounds.size) : transform.position;
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (m_SharedMesh == null) return false;
            var tris = m_SharedMesh.triangles;
            // A mesh with fewer than three triangle indices is hit here as its bounding box, while
            // Unity's MeshCollider would have no surface to hit.
            if (tris.Length < 3)
                return RaycastLocalBox(origin, direction, m_SharedMesh.bounds.center, m_SharedMesh.bounds.size, maxDistance, out distance, out normal);
            var w2l = transform.worldToLocalMatrix;
            var o = w2l.MultiplyPoint3x4(origin);
            var d = w2l.MultiplyVector(direction);
            var v = m_SharedMesh.vertices;
            float best = maxDistance;
            bool hit = false;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                var v0 = v[tris[i]];
                var e1 = v[tris[i + 1]] - v0;
                var e2 = v[tris[i + 2]] - v0;
                var p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (det <= 1e-12f) continue;
                var s = o - v0;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t < 0f || t > best) continue;
                best = t;
                hit = true;
                normal = Vector3.Cross(e1, e2);
            }
            if (!hit) return false;
            distance = best;
            normal = w2l.transpose.MultiplyVector(normal).normalized;
            return true;
        }
    }
}

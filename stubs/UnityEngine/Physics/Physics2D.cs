// Stand-in for Unity's 2D physics queries and colliders (engine stand-in: ray and circle casts on boxes; no dynamics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;

        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get { return m_Collider; } }
    }

    public class Collider2D : Component
    {
        internal virtual bool Cast(Vector2 origin, Vector2 direction, float radius, float maxDistance, out float distance, out Vector2 normal, out Vector2 point)
        {
            distance = 0f; normal = Vector2.zero; point = Vector2.zero;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        /// <summary>
        /// Write-only in this stub, while Unity's BoxCollider2D.size can also be read; this stub
        /// also has no counterpart to Unity's offset property, so the box is always centred on its
        /// transform.
        /// </summary>
        public Vector2 size { set { m_Size = value; } }

        internal override bool Cast(Vector2 origin, Vector2 direction, float radius, float maxDistance, out float distance, out Vector2 normal, out Vector2 point)
        {
            var w2l = transform.worldToLocalMatrix;
            var l2w = transform.localToWorldMatrix;
            var s = transform.lossyScale;
            var grow = new Vector2(s.x != 0f ? radius / Mathf.Abs(s.x) : 0f, s.y != 0f ? radius / Mathf.Abs(s.y) : 0f);
            var half = m_Size * 0.5f + grow;
            Vector3 o = w2l.MultiplyPoint3x4(origin), d = w2l.MultiplyVector(direction);
            var min = new Vector3(-half.x, -half.y, float.NegativeInfinity);
            var max = new Vector3(half.x, half.y, float.PositiveInfinity);
            distance = 0f; normal = -direction; point = origin;
            Vector3 ln;
            float t;
            bool inside = o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y;
            if (!inside)
            {
                if (!Physics.RaySlab(new Vector3(o.x, o.y, 0f), new Vector3(d.x, d.y, 0f), min, max, maxDistance, out t, out ln)) return false;
                distance = t;
                normal = ((Vector2)w2l.transpose.MultiplyVector(ln)).normalized;
            }
            Vector2 centroid = origin + direction * distance;
            Vector3 lc = w2l.MultiplyPoint3x4(centroid);
            var clamped = new Vector3(Mathf.Clamp(lc.x, -m_Size.x * 0.5f, m_Size.x * 0.5f), Mathf.Clamp(lc.y, -m_Size.y * 0.5f, m_Size.y * 0.5f), lc.z);
            point = l2w.MultiplyPoint3x4(clamped);
            return true;
        }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static int Cast(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            direction = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                // Only the GameObject's active state is checked; Unity also skips a collider whose
                // own component is disabled, which this stub's Collider2D, as a plain Component,
                // cannot be.
                if (c == null || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                Vector2 n, p;
                if (!c.Cast(origin, direction, radius, distance, out t, out n, out p)) continue;
                hits.Add(new RaycastHit2D { m_Collider = c, point = p, normal = n, distance = t, centroid = origin + direction * t, fraction = distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, results, distance, layerMask);
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, results, distance, layerMask);
        }
    }
}

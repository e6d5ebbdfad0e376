// Stand-in for Unity's renderers and MeshFilter (engine stand-in: materials, bounds and line data held, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        HashSet<object> m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        bool Owns(Material m)
        {
            return m_Instanced != null && m_Instanced.Contains(m);
        }

        void Own(Material m)
        {
            if (m == null) return;
            if (m_Instanced == null) m_Instanced = new HashSet<object>(ReferenceEqualityComparer.Instance);
            m_Instanced.Add(m);
        }

        Material Instance(int i)
        {
            var m = m_Materials[i];
            if (m == null || Owns(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            m_Materials[i] = m;
            Own(m);
            return m;
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; Own(value); }
        }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual bool GetLocalBounds(out Bounds local)
        {
            local = new Bounds();
            return false;
        }

        internal virtual Bounds WorldBounds()
        {
            Bounds local;
            if (GetLocalBounds(out local)) return Physics.TransformBounds(local, transform.localToWorldMatrix);
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool GetLocalBounds(out Bounds local)
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            local = mesh != null ? mesh.bounds : new Bounds();
            return mesh != null;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh m_Owned;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                else if (!ReferenceEquals(m_Mesh, m_Owned)) m_Mesh = m_Mesh.Copy();
                m_Owned = m_Mesh;
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { set { m_Color = value; } }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = m_Sprite != null ? m_Sprite.bounds : new Bounds();
            return m_Sprite != null;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { set { m_EndColor = value; } }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition: no position " + index); return; }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.GetPosition: no position " + index); return Vector3.zero; }
            return m_Positions[index];
        }

        /// <summary>
        /// Positions are always treated as world-space points, because this stub has no
        /// useWorldSpace setting to turn that off as Unity's LineRenderer does.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var b = new Bounds(m_Positions[0], Vector3.zero);
            for (int i = 1; i < m_Positions.Length; i++) b.Encapsulate(m_Positions[i]);
            return b;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public Color startColor { set { m_StartColor = value; } }
        public Color endColor { set { m_EndColor = value; } }
    }
}

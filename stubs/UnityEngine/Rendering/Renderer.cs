// Stand-in for Unity's renderers and MeshFilter (engine stand-in: materials, bounds and line data held, nothing drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        HashSet<object> m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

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

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; Own(value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (var m in m_Materials) Own(m);
            }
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

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = m_Mesh != null ? m_Mesh.bounds : new Bounds();
            return m_Mesh != null;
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
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = m_Sprite != null ? m_Sprite.bounds : new Bounds();
            return m_Sprite != null;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] bool m_UseWorldSpace = true;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;
        [SerializeField] float m_WidthMultiplier = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.GetPosition index out of bounds!"); return Vector3.zero; }
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }

        internal override Bounds WorldBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var m = transform.localToWorldMatrix;
            Func<Vector3, Vector3> world = p => m_UseWorldSpace ? p : m.MultiplyPoint3x4(p);
            var b = new Bounds(world(m_Positions[0]), Vector3.zero);
            for (int i = 1; i < m_Positions.Length; i++) b.Encapsulate(world(m_Positions[i]));
            return b;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;
        [SerializeField] bool m_Emitting = true;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }

        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}

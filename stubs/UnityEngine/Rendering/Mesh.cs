// Stand-in for Unity's UnityEngine.Mesh and CombineInstance (engine stand-in: real vertex data, no GPU upload).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals;
        Color[] m_Colors;
        Vector2[] m_Uv;
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }

        internal Mesh Copy()
        {
            var m = new Mesh();
            m.name = name + " Instance";
            m.m_Vertices = m_Vertices; m.m_Normals = m_Normals; m.m_Colors = m_Colors; m.m_Uv = m_Uv;
            m.m_SubMeshes = new List<int[]>(m_SubMeshes);
            m.m_Bounds = m_Bounds;
            return m;
        }

        static T[] Dup<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        T[] Checked<T>(T[] a, string what)
        {
            if (a == null || a.Length == 0) return null;
            if (a.Length != m_Vertices.Length)
            {
                Debug.LogError("Mesh." + what + ": " + a.Length + " values for " + m_Vertices.Length + " vertices; not set");
                return null;
            }
            return (T[])a.Clone();
        }

        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } }

        public Vector3[] vertices
        {
            get { return Dup(m_Vertices); }
            set { m_Vertices = Dup(value); }
        }
        /// <summary>
        /// Write-only in this stub, while Unity's normals can also be read.
        /// </summary>
        public Vector3[] normals { set { m_Normals = Checked(value, "normals"); } }
        public Color[] colors { get { return Dup(m_Colors); } set { m_Colors = Checked(value, "colors"); } }
        public Color32[] colors32
        {
            set { m_Colors = Checked(value == null ? null : Array.ConvertAll(value, c => (Color)c), "colors32"); }
        }
        public Vector2[] uv { get { return Dup(m_Uv); } set { m_Uv = Checked(value, "uv"); } }

        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                // Only the index range is checked; Unity also rejects an index count that is not a
                // multiple of three.
                if (!ValidIndices(value)) return;
                m_SubMeshes = new List<int[]> { Dup(value) };
                RecalculateBounds();
            }
        }

        bool ValidIndices(IList<int> indices)
        {
            if (indices == null) return true;
            for (int i = 0; i < indices.Count; i++)
            {
                if (indices[i] < 0 || indices[i] >= m_Vertices.Length)
                {
                    Debug.LogError("Mesh.triangles: index " + indices[i] + " is past the " + m_Vertices.Length + " vertices; not set");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// keepVertexLayout is ignored in this stub, whereas Unity uses it to decide whether the
        /// vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout = true)
        {
            m_Vertices = new Vector3[0];
            m_Normals = null; m_Colors = null; m_Uv = null;
            var l = new List<int[]>();
            for (int i = 0; i < m_SubMeshes.Count; i++) l.Add(new int[0]);
            m_SubMeshes = l;
            m_Bounds = new Bounds();
        }

        /// <summary>
        /// Does nothing in this stub; in Unity it is a hint for meshes that are updated often.
        /// </summary>
        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
            m_Bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var tris in m_SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    var f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += f; n[b] += f; n[c] += f;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>
        /// hasLightmapData is ignored here, and only the first submesh of each source mesh is
        /// taken, as with Unity's default subMeshIndex of zero, which this stub's CombineInstance
        /// has no way to change.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var cols = new List<Color>();
            var uvs = new List<Vector2>();
            var subs = new List<List<int>>();
            bool anyNormals = false, anyColors = false, anyUv = false;
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                anyNormals |= ci.mesh.m_Normals != null;
                anyColors |= ci.mesh.m_Colors != null;
                anyUv |= ci.mesh.m_Uv != null;
            }
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count;
                var mat = ci.transform;
                var normalMat = mat.inverse.transpose;
                for (int i = 0; i < m.m_Vertices.Length; i++)
                {
                    verts.Add(useMatrices ? mat.MultiplyPoint3x4(m.m_Vertices[i]) : m.m_Vertices[i]);
                    if (anyNormals)
                    {
                        var nv = m.m_Normals != null ? m.m_Normals[i] : Vector3.zero;
                        norms.Add(useMatrices ? normalMat.MultiplyVector(nv).normalized : nv);
                    }
                    if (anyColors) cols.Add(m.m_Colors != null ? m.m_Colors[i] : Color.white);
                    if (anyUv) uvs.Add(m.m_Uv != null ? m.m_Uv[i] : Vector2.zero);
                }
                if (!mergeSubMeshes || subs.Count == 0) subs.Add(new List<int>());
                var target = subs[subs.Count - 1];
                foreach (var t in m.m_SubMeshes[0]) target.Add(t + offset);
            }
            Clear();
            m_Vertices = verts.ToArray();
            m_Normals = anyNormals ? norms.ToArray() : null;
            m_Colors = anyColors ? cols.ToArray() : null;
            m_Uv = anyUv ? uvs.ToArray() : null;
            m_SubMeshes = new List<int[]>();
            foreach (var s in subs) m_SubMeshes.Add(s.ToArray());
            if (m_SubMeshes.Count == 0) m_SubMeshes.Add(new int[0]);
            RecalculateBounds();
        }
    }
}

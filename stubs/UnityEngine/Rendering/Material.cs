// Stand-in for Unity's UnityEngine.Material and Shader (engine stand-in: properties stored by name, no shading).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        Shader() { }

        /// <summary>
        /// Any non-null name yields a shader, created on first use and reused after that, whereas
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                s_Shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        static readonly int s_Color = Shader.PropertyToID("_Color");
        static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        Dictionary<int, object> m_Props = new Dictionary<int, object>();
        object m_Owner;

        public Material(Shader shader) { this.shader = shader; m_Owner = this; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<int, object>(source.m_Props);
            m_Owner = this;
        }

        void Set(int id, object value)
        {
            if (!ReferenceEquals(m_Owner, this)) { m_Props = new Dictionary<int, object>(m_Props); m_Owner = this; }
            m_Props[id] = value;
        }

        T Get<T>(int id, T fallback)
        {
            object o;
            return m_Props.TryGetValue(id, out o) && o is T ? (T)o : fallback;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get { return GetTexture(s_MainTex); } set { SetTexture(s_MainTex, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(s_MainTex); } set { SetTextureOffset(s_MainTex, value); } }

        public void SetColor(string name, Color value) { Set(Shader.PropertyToID(name), value); }
        public Color GetColor(string name) { int id = Shader.PropertyToID(name); return Get(id, id == s_Color ? Color.white : new Color(0f, 0f, 0f, 0f)); }

        public void SetFloat(int nameID, float value) { Set(nameID, value); }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }

        public void SetTexture(int nameID, Texture value) { Set(nameID, value); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }

        public void SetTextureOffset(int nameID, Vector2 value) { Set(-nameID, new Vector4(value.x, value.y, GetTextureScale(nameID).x, GetTextureScale(nameID).y)); }
        public Vector2 GetTextureOffset(int nameID) { var st = Get(-nameID, new Vector4(0f, 0f, 1f, 1f)); return new Vector2(st.x, st.y); }
        public Vector2 GetTextureScale(int nameID) { var st = Get(-nameID, new Vector4(0f, 0f, 1f, 1f)); return new Vector2(st.z, st.w); }
    }
}

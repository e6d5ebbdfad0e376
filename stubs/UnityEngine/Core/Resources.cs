// Stand-in for Unity's Resources, TextAsset and ScriptableObject: files under Resources/ beside the program,
// and objects the host registers under a path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { var so = (T)Activator.CreateInstance(typeof(T), true); StandIn.Cloner.FillDefaults(so); return so; }
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> registered = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();

        public static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Stand-in hook: the host registers prefabs, data objects and placeholder art under a Resources path.
        public static void Register(string path, Object obj) { registered.Add(new KeyValuePair<string, Object>(Normal(path), obj)); }

        static string Normal(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        static IEnumerable<Object> All(string path, bool folderToo)
        {
            path = Normal(path);
            foreach (var kv in registered)
                if (kv.Key == path || (folderToo && (path == "" || kv.Key.StartsWith(path + "/")))) yield return kv.Value;
            string dir = Path.Combine(folder, path);
            var found = new List<string>();
            string parent = Path.GetDirectoryName(dir);
            if (Directory.Exists(parent)) found.AddRange(Directory.GetFiles(parent, Path.GetFileName(dir) + ".*").Where(f => !f.EndsWith(".meta")));
            if (folderToo && Directory.Exists(dir)) found.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal));
            foreach (string f in found)
            {
                // Every file found becomes a TextAsset of its raw bytes, whatever its extension. A
                // Load for any other asset type therefore finds only objects given to Register.
                // Unity loads each file as the asset type it was imported as.
                if (!files.TryGetValue(f, out var asset)) files[f] = asset = new TextAsset(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f));
                yield return asset;
            }
        }

        static Object As(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return All(path, false).Select(o => As(o, systemTypeInstance)).FirstOrDefault(o => o != null); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return All(path, true).Select(o => As(o, systemTypeInstance)).Where(o => o != null).Distinct().ToArray(); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
    }
}

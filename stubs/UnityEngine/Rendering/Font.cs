// Stand-in for Unity's UnityEngine.Font (engine stand-in: a named font asset, no glyphs).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}

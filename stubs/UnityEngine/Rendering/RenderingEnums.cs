// Stand-in for Unity's rendering enums (engine stand-in, no rendering).
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum TransparencySortMode { Orthographic = 2 }
}

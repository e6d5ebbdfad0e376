// Stand-in for Unity's UnityEngine.Space (engine stand-in).
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }
}

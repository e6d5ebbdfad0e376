// Stand-in for Unity Post-Processing v1's UnityEngine.PostProcessing.GraphicsUtils (Destroy only).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}

// Stand-in for Unity's UnityEngine.Camera (engine stand-in: real projection math, Render only clears its target).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        // A perspective camera with a 60° field of view and its near plane at 0.3, drawing to the whole target.
        const float halfFieldOfView = 30f, nearClipPlane = 0.3f;
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] TransparencySortMode m_TransparencySortMode;

        void OnEnable() { if (!s_Enabled.Contains(this)) s_Enabled.Add(this); }
        void OnDisable() { s_Enabled.Remove(this); }

        static List<Camera> Live()
        {
            s_Enabled.RemoveAll(c => c == null);
            return s_Enabled.FindAll(c => c.isActiveAndEnabled);
        }

        public static Camera main
        {
            get
            {
                foreach (var c in Live()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Write-only in this stub, while Unity's targetTexture can also be read.
        /// </summary>
        public RenderTexture targetTexture { set { m_TargetTexture = value; } }
        public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }

        int targetWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        int targetHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        public Rect pixelRect { get { return new Rect(0f, 0f, targetWidth, targetHeight); } }

        /// <summary>
        /// Always derived from the target size in this stub, while Unity's aspect can also be set.
        /// </summary>
        public float aspect
        {
            get
            {
                var r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        /// <summary>
        /// The fill colour is fixed, whereas Unity clears with the camera's settable background
        /// colour and clear flags.
        /// </summary>
        public void Render()
        {
            if (m_TargetTexture != null) m_TargetTexture.Fill(new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f));
        }

        float HalfHeightAt(float distance) { return Mathf.Tan(halfFieldOfView * Mathf.Deg2Rad) * distance; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var q = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeightAt(q.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, q.z);
            return new Vector3(0.5f + q.x / (2f * h * aspect), 0.5f + q.y / (2f * h), q.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeightAt(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}

// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility and the UI text enums (no rendering; state and plain rect math).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public sealed class Canvas : Behaviour
    {
        [field: SerializeField] public RenderMode renderMode { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
        [field: SerializeField] public float planeDistance { get; set; } = 100f;
        [field: SerializeField] public bool pixelPerfect { get; set; }
        [field: SerializeField] public bool overrideSorting { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
        [field: SerializeField] public float referencePixelsPerUnit { get; set; } = 100f;

        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
        [field: SerializeField] public bool ignoreParentGroups { get; set; }

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white, m_From, m_Target;
        float m_FadeStart, m_FadeDuration;
        bool m_Unscaled;

        public bool cull { get; set; }

        public Color GetColor()
        {
            if (m_FadeDuration > 0f)
            {
                float t = Mathf.Clamp01(((m_Unscaled ? Time.unscaledTime : Time.time) - m_FadeStart) / m_FadeDuration);
                m_Color = Color.Lerp(m_From, m_Target, t);
                if (t >= 1f) m_FadeDuration = 0f;
            }
            return m_Color;
        }
        public void SetColor(Color color) { m_FadeDuration = 0f; m_Color = color; }
        public float GetAlpha() { return GetColor().a; }
        public void SetAlpha(float alpha) { Color c = GetColor(); c.a = alpha; SetColor(c); }
        public void Clear() { }

        internal void Fade(Color target, float duration, bool ignoreTimeScale)
        {
            if (duration <= 0f || !gameObject.activeInHierarchy) { SetColor(target); return; }
            m_From = GetColor();
            m_Target = target;
            m_Unscaled = ignoreTimeScale;
            m_FadeStart = ignoreTimeScale ? Time.unscaledTime : Time.time;
            m_FadeDuration = duration;
        }
    }

    public static class RectTransformUtility
    {
        static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), new Vector3(0f, 0f, 1f));
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * new Vector3(0f, 0f, -1f);
            float vdot = Vector3.Dot(ray.direction, normal);
            if (vdot == 0f) return false;
            float enter = Vector3.Dot(rect.position - ray.origin, normal) / vdot;
            if (enter <= 0f) return false;
            worldPoint = ray.origin + ray.direction * enter;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p)) return false;
            Rect r = rect.rect;
            return p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}

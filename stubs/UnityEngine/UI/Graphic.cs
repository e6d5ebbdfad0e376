// Stand-in for Unity's UnityEngine.UI graphics: Graphic, Text, Image, RawImage (state only, no meshes).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        protected Graphic() { }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        [SerializeField] Font m_Font;
        [SerializeField] protected string m_Text = string.Empty;

        protected Text() { }

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>
        /// Write-only in this stub, unlike Unity's fillAmount, which can also be read; both clamp
        /// to 0..1.
        /// </summary>
        public float fillAmount { set { m_FillAmount = Mathf.Clamp01(value); } }

        // A sprite's pixels per unit over the canvas's 100 reference pixels per unit.
        public void SetNativeSize()
        {
            Sprite s = m_Sprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null) return;
            float pixelsPerUnit = s.pixelsPerUnit / 100f;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;

        protected RawImage() { }

        public Texture texture { set { m_Texture = value; } }
    }
}

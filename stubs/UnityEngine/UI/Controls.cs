// Stand-in for Unity's UnityEngine.UI Dropdown, InputField and ScrollRect (values held, events fired, scroll position from the rects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public string text { get { return m_Text; } set { m_Text = value; } }

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown() { }

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); RefreshShownValue(); }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] protected string m_Text = string.Empty;
        protected bool m_AllowInput;

        protected InputField() { }

        public Text textComponent { set { m_TextComponent = value; UpdateLabel(); } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
        public bool isFocused { get { return m_AllowInput; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                // Newlines and tabs are always removed, which Unity does only for a single-line
                // field. No character limit or validation is applied, and no value-changed event
                // fires.
                value = (value ?? "").Replace("\0", string.Empty).Replace("\n", "").Replace("\t", "");
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
            }
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        protected override void OnEnable() { base.OnEnable(); if (m_Text == null) m_Text = string.Empty; UpdateLabel(); }

        /// <summary>
        /// Focus is taken at once, so isFocused is true right after this call. Unity only marks the
        /// field here, takes focus on its next update, and also needs a text component with a font.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_AllowInput || !IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            UpdateLabel();
            if (IsInteractable()) m_OnEndEdit.Invoke(m_Text);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;

        protected ScrollRect() { }

        public RectTransform content { set { m_Content = value; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } }

        RectTransform viewRect { get { return (RectTransform)transform; } }

        void GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect vr = viewRect.rect;
            viewMin = axis == 0 ? vr.x : vr.y;
            viewSize = axis == 0 ? vr.width : vr.height;
            contentMin = contentSize = 0f;
            if (m_Content == null) return;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (var c in corners)
            {
                Vector3 p = viewRect.InverseTransformPoint(c);
                float v = axis == 0 ? p.x : p.y;
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            contentMin = min;
            contentSize = max - min;
            if (contentSize < viewSize)
            {
                contentMin -= (viewSize - contentSize) * (axis == 0 ? m_Content.pivot.x : m_Content.pivot.y);
                contentSize = viewSize;
            }
        }

        float GetNormalizedPosition(int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            float viewMin, viewSize, contentMin, contentSize;
            GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float contentBoundsMinPosition = viewMin - value * (contentSize - viewSize);
            Vector3 lp = m_Content.localPosition;
            float current = axis == 0 ? lp.x : lp.y;
            float newLocal = current + contentBoundsMinPosition - contentMin;
            if (Math.Abs(current - newLocal) <= 0.01f) return;
            if (axis == 0) lp.x = newLocal; else lp.y = newLocal;
            m_Content.localPosition = lp;
        }
    }
}

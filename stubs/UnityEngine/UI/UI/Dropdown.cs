// Stand-in for the Unity engine: UnityEngine.UI.Dropdown (options kept; setting a new value fires
// onValueChanged and shows the option's text in captionText; the list itself is never drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [NonSerialized] bool m_Shown;

        static readonly OptionData s_NoOptionData = new OptionData();

        protected Dropdown() { }

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The selected option's index; a new value (kept within the options) fires onValueChanged.</summary>
        public int value { get { return m_Value; } set { Set(value); } }

        void Set(int value, bool sendCallback = true)
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        /// <summary>Shows the selected option's text and image in the caption.</summary>
        public void RefreshShownValue()
        {
            OptionData data = s_NoOptionData;
            if (options.Count > 0) data = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        /// <summary>
        /// Unity builds the option list from its template and shows it here; this stub only sets
        /// m_Shown, which no code shown clears, so after the first call every later call does
        /// nothing.
        /// </summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Shown) return;
            m_Shown = true;
        }
    }
}

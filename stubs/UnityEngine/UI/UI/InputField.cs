// Stand-in for the Unity engine: UnityEngine.UI.InputField. The text setter fires onValueChanged on a
// change and shows the text in textComponent; focus comes from selection or ActivateInputField, and
// ending the edit (DeactivateInputField, or losing the selection) fires onEndEdit. Keystrokes are not
// read: the stand-in entry point SimulateEndEdit (the typed command `type TEXT`) sets the text and ends the edit.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] [TextArea(3, 10)] protected string m_Text = string.Empty;
        [SerializeField] bool m_ShouldActivateOnSelect = true;

        [NonSerialized] bool m_AllowInput;

        protected InputField() { }

        /// <summary>Setting a new text (on one line) fires onValueChanged.</summary>
        public string text { get { return m_Text; } set { SetText(value); } }

        public bool isFocused { get { return m_AllowInput; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        void SetText(string value)
        {
            if (text == value) return;
            if (value == null) value = "";
            m_Text = value.Replace("\0", string.Empty).Replace("\n", "").Replace("\t", "");
            UpdateLabel();
            SendOnValueChanged();
        }

        void SendOnValueChanged() { m_OnValueChanged?.Invoke(m_Text); }
        protected void SendOnEndEdit() { m_OnEndEdit?.Invoke(m_Text); }

        /// <summary>Shows the text in textComponent and the placeholder when it is empty.</summary>
        protected void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null) m_Text = string.Empty;
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>Selects the field (through EventSystem.current) and gives it focus.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isFocused) return;
            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            m_AllowInput = true;
            UpdateLabel();
        }

        /// <summary>Ends the edit: the focus goes and onEndEdit fires with the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            UpdateLabel();
            SendOnEndEdit();
        }

        /// <summary>Stand-in entry point (the typed command `type TEXT`): focuses the field, sets the text
        /// (onValueChanged on a change) and ends the edit (onEndEdit).</summary>
        public void SimulateEndEdit(string value)
        {
            m_AllowInput = true;
            text = value;
            DeactivateInputField();
        }

        /// <summary>Stand-in helper: the active input field that has the focus or is the current selection, else null.</summary>
        public static InputField FindFocused()
        {
            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != null && es.currentSelectedGameObject.activeInHierarchy)
            {
                InputField selected = es.currentSelectedGameObject.GetComponent<InputField>();
                if (selected != null && selected.isActiveAndEnabled) return selected;
            }
            return FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (shouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}

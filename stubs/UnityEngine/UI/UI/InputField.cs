// Stand-in for the Unity engine: UnityEngine.UI.InputField. The text setter fires onValueChanged on a
// change and shows the text in textComponent; focus comes from selection or ActivateInputField, and
// ending the edit (DeactivateInputField, or losing the selection) fires onEndEdit. Keystrokes are not
// read: the stand-in entry point SimulateEndEdit (the typed command `type TEXT`) sets the text and ends the edit.
using System;
using System.Linq;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] OnValidateInput m_OnValidateInput;
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] [TextArea(3, 10)] protected string m_Text = string.Empty;
        [SerializeField] [Range(0f, 4f)] float m_CaretBlinkRate = 0.85f;
        [SerializeField] [Range(1, 5)] int m_CaretWidth = 1;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] bool m_ShouldActivateOnSelect = true;

        [NonSerialized] bool m_AllowInput;
        [NonSerialized] bool m_WasCanceled;
        [NonSerialized] string m_OriginalText = "";
        [NonSerialized] int m_CaretPosition;
        [NonSerialized] int m_CaretSelectPosition;

        protected InputField() { }

        /// <summary>Setting a new text (limited and validated as the content type says) fires onValueChanged.</summary>
        public string text { get { return m_Text; } set { SetText(value); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        public bool isFocused { get { return m_AllowInput; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; SetToCustom(); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected); } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; SetToCustom(); } }
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) SetText(m_Text.Substring(0, m_CharacterLimit));
            }
        }
        public bool multiLine { get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool wasCanceled { get { return m_WasCanceled; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }
        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionAnchorPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretSelectPosition; } set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public int caretWidth { get { return m_CaretWidth; } set { m_CaretWidth = value; } }
        public Color caretColor { get { return m_CustomCaretColor ? m_CaretColor : textComponent != null ? textComponent.color : m_CaretColor; } set { m_CaretColor = value; } }
        public bool customCaretColor { get { return m_CustomCaretColor; } set { m_CustomCaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

        void SetText(string value, bool sendCallback = true)
        {
            if (text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");

            if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < value.Length; ++i)
                {
                    if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                    char c = m_OnValidateInput != null ? m_OnValidateInput(sb.ToString(), sb.Length, value[i]) : Validate(sb.ToString(), sb.Length, value[i]);
                    if (c != 0) sb.Append(c);
                }
                m_Text = sb.ToString();
            }
            else
            {
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            }

            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback) SendOnValueChanged();
        }

        /// <summary>Keeps a character the validation allows (returns 0 to drop it).</summary>
        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (char.IsDigit(ch)) return ch;
                    if (ch == '-' && pos == 0 && !text.Contains('-')) return ch;
                    return (char)0;
                case CharacterValidation.Decimal:
                    if (char.IsDigit(ch)) return ch;
                    if (ch == '-' && pos == 0 && !text.Contains('-')) return ch;
                    if ((ch == '.' || ch == ',') && !text.Contains('.') && !text.Contains(',')) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : (char)0;
                case CharacterValidation.Name:
                    return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : (char)0;
                case CharacterValidation.EmailAddress:
                    return char.IsWhiteSpace(ch) ? (char)0 : ch;
                default:
                    return ch;
            }
        }

        void SendOnValueChanged() { m_OnValueChanged?.Invoke(m_Text); }
        protected void SendOnEndEdit() { m_OnEndEdit?.Invoke(m_Text); }
        protected void SendOnSubmit() { m_OnSubmit?.Invoke(m_Text); }

        /// <summary>Shows the text (asterisks for a password) in textComponent and the placeholder when it is empty.</summary>
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
            }
            UpdateLabel();
        }

        void SetToCustomIfContentTypeIsNot(params ContentType[] allowed)
        {
            if (m_ContentType == ContentType.Custom) return;
            if (Array.IndexOf(allowed, m_ContentType) < 0) m_ContentType = ContentType.Custom;
        }

        void SetToCustom() { if (m_ContentType != ContentType.Custom) m_ContentType = ContentType.Custom; }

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
            m_WasCanceled = false;
            m_OriginalText = m_Text;
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            UpdateLabel();
        }

        /// <summary>Ends the edit: the focus goes and onEndEdit fires with the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_WasCanceled) SetText(m_OriginalText);
            m_CaretPosition = m_CaretSelectPosition = 0;
            UpdateLabel();
            SendOnEndEdit();
        }

        /// <summary>Stand-in entry point (the typed command `type TEXT`): focuses the field, sets the text
        /// (onValueChanged on a change), submits it (onSubmit) and ends the edit (onEndEdit).</summary>
        public void SimulateEndEdit(string value)
        {
            m_AllowInput = true;
            m_WasCanceled = false;
            m_OriginalText = m_Text;
            text = value;
            SendOnSubmit();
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

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public void MoveTextStart(bool shift) { m_CaretSelectPosition = 0; if (!shift) m_CaretPosition = 0; }
        public void MoveTextEnd(bool shift) { m_CaretSelectPosition = m_Text.Length; if (!shift) m_CaretPosition = m_Text.Length; }

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }
}

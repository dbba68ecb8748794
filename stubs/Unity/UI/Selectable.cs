// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, Slider, InputField and Dropdown
// (Unity engine), written from their callers: values and events; Button/Toggle react to pointer clicks (Host.Click)
// only when active, enabled and interactable (CanvasGroups included).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the widgets' values and events. OnPointerDown selects a left-pressed object through
    /// the current EventSystem only when its Navigation mode is not None. InputField text is
    /// cleaned, filtered and cut to the character limit before it reaches the label.
    /// </summary>
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable); }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
            // Blank placeholder content: its graphic is an Image.
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        /// <summary>
        /// Pointer up, enter and exit, and selection, change no colour or sprite here; Unity's
        /// Selectable runs its transition on the target graphic for each of them.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // The checkmark's alpha jumps at once here, where Unity fades it with
                // CrossFadeAlpha during play; this stub has no ToggleGroup either.
                if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
    }

    /// <summary>
    /// Setting value here only clamps and stores it; Unity's Slider also moves its fill and handle
    /// and raises onValueChanged when the value changes.
    /// </summary>
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        // Kept between minValue and maxValue.
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); } }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] InputType m_InputType;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] OnValidateInput m_OnValidateInput;
        [SerializeField] protected string m_Text = "";
        [SerializeField] bool m_ReadOnly;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }

        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        // Standard takes any text on one line.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                if (value == ContentType.Standard)
                {
                    m_InputType = InputType.Standard;
                    m_LineType = LineType.SingleLine;
                    m_CharacterValidation = CharacterValidation.None;
                }
            }
        }
        bool m_Focused;
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public bool isFocused { get { return m_Focused; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", "");
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None || m_OnValidateInput != null)
            {
                string filtered = "";
                foreach (char c in value)
                {
                    char v = m_OnValidateInput != null ? m_OnValidateInput(filtered, filtered.Length, c) : Validate(filtered, filtered.Length, c);
                    if (v != 0) filtered += v;
                }
                value = filtered;
            }
            m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9') return ch;
                    return ch == '-' && pos == 0 && !text.Contains("-") ? ch : '\0';
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                    return (ch == '.' || ch == ',') && !text.Contains(".") && !text.Contains(",") ? ch : '\0';
                case CharacterValidation.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : '\0';
                case CharacterValidation.Name:
                    return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : '\0';
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    return "!#$%&'*+-/=?^_`{|}~@.".IndexOf(ch) >= 0 ? ch : '\0';
                default:
                    return ch;
            }
        }

        /// <summary>
        /// Unity's UpdateLabel also enables the placeholder only while the text is empty; this stub
        /// never touches m_Placeholder.
        /// </summary>
        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        /// <summary>
        /// Focus is set at once here; Unity's InputField takes focus on its next update instead.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        /// <summary>
        /// Any pointer button focuses the field here; Unity's InputField acts only on the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }

        // Stand-in only: what Host.Type does, as typing then leaving the field would.
        internal void TypeText(string value)
        {
            m_Focused = true;
            text = value;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}

namespace UnityEngine.UI
{
    // A list of text options and the chosen one: setting value (or typing an option's text on the console) tells
    // onValueChanged.
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEngine.Events.UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public System.Collections.Generic.List<OptionData> options = new System.Collections.Generic.List<OptionData>();
        int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            // Unity's ClearOptions also refreshes the caption, and with no options Unity blanks
            // it; here the caption keeps its old text until a later refresh.
            m_Value = 0;
        }

        public void AddOptions(System.Collections.Generic.List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        // The caption shows the chosen option's text.
        public Text captionText;

        public void RefreshShownValue()
        {
            if (captionText != null && m_Value < options.Count) captionText.text = options[m_Value].text;
        }
    }
}

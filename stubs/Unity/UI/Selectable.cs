// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, Dropdown and InputField
// (Unity engine), written from their callers: values and events; Button/Toggle react to pointer clicks (Host.Click)
// only when active, enabled and interactable (CanvasGroups included).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    selectedColor = new Color32(245, 245, 245, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite selectedSprite;
        public Sprite disabledSprite;
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger = "Normal";
        public string highlightedTrigger = "Highlighted";
        public string pressedTrigger = "Pressed";
        public string selectedTrigger = "Selected";
        public string disabledTrigger = "Disabled";
    }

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
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        protected static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        bool m_Pressed;

        public static Selectable[] allSelectablesArray { get { s_Selectables.RemoveAll(s => s == null); return s_Selectables.ToArray(); } }
        public static int allSelectableCount { get { return allSelectablesArray.Length; } }

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }
        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable); }
        protected bool IsPressed() { return m_Pressed && IsActive(); }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
        }
        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            m_Pressed = false;
            base.OnDisable();
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_Pressed = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Pressed = false;
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnMove(AxisEventData eventData) { }
        public Selectable FindSelectableOnUp() { return m_Navigation.selectOnUp; }
        public Selectable FindSelectableOnDown() { return m_Navigation.selectOnDown; }
        public Selectable FindSelectableOnLeft() { return m_Navigation.selectOnLeft; }
        public Selectable FindSelectableOnRight() { return m_Navigation.selectOnRight; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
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
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition
        {
            None,
            Fade
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] [NoPlaceholder] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this, false);
            }
        }
        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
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
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }
        public bool AnyTogglesOn() { return m_Toggles.Exists(t => t != null && t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t != null && t.isOn); }
        public Toggle GetFirstActiveToggle() { return m_Toggles.Find(t => t != null && t.isOn); }
        public void SetAllTogglesOff() { SetAllTogglesOff(true); }
        public void SetAllTogglesOff(bool sendCallback)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            m_AllowSwitchOff = old;
        }
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count > 0) m_Toggles[0].isOn = true;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] [NoPlaceholder] RectTransform m_FillRect;
        [SerializeField] [NoPlaceholder] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] [NoPlaceholder] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction;
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value, true); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set { Set(value, true); }
        }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }
        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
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

        [SerializeField] [NoPlaceholder] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] [NoPlaceholder] Image m_CaptionImage;
        [SerializeField] [NoPlaceholder] Text m_ItemText;
        [SerializeField] [NoPlaceholder] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        bool m_Shown;

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float alphaFadeSpeed { get; set; } = 0.15f;
        public bool IsExpanded { get { return m_Shown; } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool sendCallback)
        {
            int v = options.Count == 0 ? 0 : Mathf.Clamp(input, 0, options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Start() { base.Start(); RefreshShownValue(); }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data.image;
                m_CaptionImage.enabled = data.image != null;
            }
        }
        public void AddOptions(List<OptionData> newOptions) { options.AddRange(newOptions); RefreshShownValue(); }
        public void AddOptions(List<string> newOptions) { foreach (string s in newOptions) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> newOptions) { foreach (Sprite s in newOptions) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void Show() { if (IsActive() && IsInteractable()) m_Shown = true; }
        public void Hide() { m_Shown = false; }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress,
        Social = 9,
        Search = 10
    }

    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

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
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] TouchScreenKeyboardType m_KeyboardType;
        [SerializeField] LineType m_LineType;
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] OnValidateInput m_OnValidateInput;
        [SerializeField] Color m_CaretColor = new Color(0.196f, 0.196f, 0.196f, 1f);
        [SerializeField] Color m_SelectionColor = new Color(0.66f, 0.8f, 1f, 0.75f);
        [SerializeField] protected string m_Text = "";
        [SerializeField] bool m_ReadOnly;
        bool m_Focused;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: break;
                    default: m_CharacterValidation = CharacterValidation.None; break;
                }
                m_InputType = value == ContentType.Password || value == ContentType.Pin ? InputType.Password : InputType.Standard;
            }
        }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public Color caretColor { get { return m_CaretColor; } set { m_CaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        [Obsolete] public SubmitEvent onSubmit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        [Obsolete] public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public bool isFocused { get { return m_Focused; } }
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public int caretWidth { get; set; } = 1;
        public float caretBlinkRate { get; set; } = 0.85f;
        public bool wasCanceled { get { return false; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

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
            caretPosition = m_Text.Length;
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

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void Select() { base.Select(); ActivateInputField(); }
        public void ForceLabelUpdate() { UpdateLabel(); }
        public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; }
        public void MoveTextStart(bool shift) { caretPosition = 0; }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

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

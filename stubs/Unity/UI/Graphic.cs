// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image, RawImage and Text (Unity engine), written from their
// callers: data only (colors, sprites, texts); preferred sizes are estimates.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    /// <summary>A drop shadow on a graphic (nothing is drawn here).</summary>
    public class Shadow : Behaviour
    {
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [DisallowMultipleComponent]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        /// <summary>
        /// A no-op here, and Image does not override it, while in Unity Image.SetNativeSize resizes
        /// the rect to fit its sprite.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_RichText = true;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;
        [SerializeField] bool m_BestFit;
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        [TextArea(3, 10)] [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

        // Estimates: a half-width character is 0.5 em, a full-width (CJK) one 1 em; a line is 1.15 em.
        string Plain()
        {
            if (!m_RichText) return m_Text;
            // Any text in angle brackets is dropped here, while Unity removes only the tags it
            // recognises and shows unknown ones as typed.
            return System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^<>]+>", "");
        }
        static float Em(char c) { return c < 0x2E80 ? 0.5f : 1f; }
        public virtual float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (string line in Plain().Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += Em(c);
                    best = Math.Max(best, w);
                }
                return best * m_FontSize;
            }
        }
        public virtual float preferredHeight
        {
            get
            {
                string t = Plain();
                int lines = t.Length == 0 ? 1 : t.Split('\n').Length;
                // Wrapping splits by width alone, not at word breaks as Unity does: 30 half-width
                // characters at size 20 are 300 wide, so a 100-wide rect counts 3 lines and gives
                // 3 × 20 × 1.15 = 69.
                if (m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null && rectTransform.rect.width > 0f)
                {
                    lines = 0;
                    foreach (string line in t.Split('\n'))
                    {
                        float w = 0f;
                        foreach (char c in line) w += Em(c);
                        lines += Math.Max(1, (int)Math.Ceiling(w * m_FontSize / rectTransform.rect.width));
                    }
                }
                return lines * m_FontSize * 1.15f;
            }
        }
    }
}

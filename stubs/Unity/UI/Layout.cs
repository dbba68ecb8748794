// Stand-in for UnityEngine.UI.ScrollRect, the layout groups (LayoutGroup, Horizontal/Vertical/Grid) and LayoutElement
// (Unity engine), written from their callers.
// Layouts are data only (no automatic placement); ScrollRect's normalized positions are plain math on the content
// and viewport rects, and onValueChanged fires in LateUpdate when the content moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the layout settings as plain serialized values and computes ScrollRect's normalized
    /// position from the content's corners, taken into the view's local space: the position is how
    /// far the view's min edge sits into the content's hidden length, so (view.min - content.min) /
    /// (content size - view size). In LateUpdate the content is clamped unless movement is
    /// Unrestricted, and a moved content raises onValueChanged.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_Spacing;
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_PrevPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        // No drag happens here, so the content moves only when set; the velocity is what callers set.
        public Vector2 velocity { get; set; }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

        // Content and view bounds in the view's local space.
        void Bounds(out Rect view, out Rect content)
        {
            view = viewRect.rect;
            if (m_Content == null) { content = view; return; }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector3 a = viewRect.InverseTransformPoint(corners[0]), b = viewRect.InverseTransformPoint(corners[2]);
            content = Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }

        float GetNormalized(int axis)
        {
            Bounds(out Rect view, out Rect c);
            float cs = c.size[axis], vs = view.size[axis], cmin = c.min[axis], vmin = view.min[axis];
            if (cs <= vs) return vmin > cmin ? 1f : 0f;
            return (vmin - cmin) / (cs - vs);
        }

        void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out Rect view, out Rect c);
            float hidden = c.size[axis] - view.size[axis];
            float contentMin = view.min[axis] - value * hidden;
            float offset = contentMin - c.min[axis];
            // Unity's own setter also zeroes velocity on this axis when it moves the content; this
            // stub leaves velocity untouched.
            if (Math.Abs(offset) <= 0.01f) return;
            Vector3 lp = m_Content.localPosition;
            lp[axis] += offset;
            m_Content.localPosition = lp;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            if (m_MovementType != MovementType.Unrestricted) Clamp();
            Vector2 pos = m_Content.anchoredPosition;
            if (pos != m_PrevPosition)
                m_OnValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = m_Content.anchoredPosition;
        }

        // Clamped and Elastic keep the content covering the view (Elastic springs back at once here).
        void Clamp()
        {
            Bounds(out Rect view, out Rect c);
            Vector2 offset = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                float cmin = c.min[axis], cmax = c.max[axis], excess = view.size[axis] - c.size[axis];
                if (excess > 0f)
                {
                    cmin -= excess * m_Content.pivot[axis];
                    cmax += excess * (1f - m_Content.pivot[axis]);
                }
                if (cmin > view.min[axis]) offset[axis] = view.min[axis] - cmin;
                else if (cmax < view.max[axis]) offset[axis] = view.max[axis] - cmax;
            }
            if (offset.sqrMagnitude > 1E-06f)
            {
                Vector3 lp = m_Content.localPosition;
                lp.x += offset.x;
                lp.y += offset.y;
                m_Content.localPosition = lp;
            }
        }
    }
}

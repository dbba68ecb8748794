// Stand-in for UnityEngine.UI.ScrollRect and the layout groups (LayoutGroup, Horizontal/Vertical/Grid)
// (Unity engine), written from their callers.
// Layouts are data only (no automatic placement); ScrollRect's normalized positions are plain math on the content
// and viewport rects, and onValueChanged fires in LateUpdate when the content moved.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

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
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
        public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom); }
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        protected RectTransform rectTransform { get { return (RectTransform)transform; } }
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform t in transform)
                    if (t is RectTransform r && t.gameObject.activeInHierarchy) list.Add(r);
                return list;
            }
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return m_Padding.horizontal; } }
        public virtual float preferredWidth { get { return m_Padding.horizontal; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return m_Padding.vertical; } }
        public virtual float preferredHeight { get { return m_Padding.vertical; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        protected void SetDirty() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }

        protected float Preferred(bool horizontal, bool alongAxis)
        {
            List<RectTransform> children = rectChildren;
            float total = 0f;
            foreach (RectTransform c in children)
            {
                float s = horizontal ? c.rect.width : c.rect.height;
                total = alongAxis ? total + s : Math.Max(total, s);
            }
            if (alongAxis && children.Count > 1) total += m_Spacing * (children.Count - 1);
            return total + (horizontal ? m_Padding.horizontal : m_Padding.vertical);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return Preferred(true, true); } }
        public override float preferredHeight { get { return Preferred(false, false); } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return Preferred(true, false); } }
        public override float preferredHeight { get { return Preferred(false, true); } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        int Columns(int n)
        {
            if (m_Constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
            if (m_Constraint == Constraint.FixedRowCount) return Math.Max(1, (n + m_ConstraintCount - 1) / m_ConstraintCount);
            return Math.Max(1, (int)Math.Ceiling(Math.Sqrt(n)));
        }
        public override float preferredWidth
        {
            get { int n = rectChildren.Count, c = Math.Min(Columns(n), Math.Max(1, n)); return m_Padding.horizontal + c * m_CellSize.x + (c - 1) * m_Spacing.x; }
        }
        public override float preferredHeight
        {
            get { int n = rectChildren.Count, c = Columns(n), r = Math.Max(1, (n + c - 1) / c); return m_Padding.vertical + r * m_CellSize.y + (r - 1) * m_Spacing.y; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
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
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] [NoPlaceholder] Scrollbar m_HorizontalScrollbar;
        [SerializeField] [NoPlaceholder] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Velocity;
        Vector2 m_PrevPosition;
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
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
            if (Math.Abs(offset) <= 0.01f) return;
            Vector3 lp = m_Content.localPosition;
            lp[axis] += offset;
            m_Content.localPosition = lp;
            m_Velocity[axis] = 0f;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        public virtual bool IsActive() { return base.IsActive() && m_Content != null; }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            Vector2 d = eventData.delta;
            if (!m_Horizontal) d.x = 0f;
            if (!m_Vertical) d.y = 0f;
            m_Content.anchoredPosition += d;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
        public virtual void OnScroll(PointerEventData data)
        {
            if (m_Content == null) return;
            Vector2 d = data.scrollDelta;
            d.y *= -1f;
            if (!m_Horizontal) d.x = 0f;
            if (!m_Vertical) d.y = 0f;
            m_Content.anchoredPosition += d * m_ScrollSensitivity;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (!m_Dragging && m_Velocity != Vector2.zero)
            {
                if (!m_Horizontal) m_Velocity.x = 0f;
                if (!m_Vertical) m_Velocity.y = 0f;
                m_Content.anchoredPosition += m_Velocity * dt;
                if (m_Inertia) m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
                else m_Velocity = Vector2.zero;
                if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
            }
            if (m_MovementType != MovementType.Unrestricted && !m_Dragging) Clamp();
            Vector2 pos = m_Content.anchoredPosition;
            if (pos != m_PrevPosition)
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
                m_OnValueChanged.Invoke(normalizedPosition);
            }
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

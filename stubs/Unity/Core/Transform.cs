// Stand-in for UnityEngine.Transform and RectTransform (Unity engine), written from their callers: the hierarchy
// and plain TRS composition (no matrices kept), RectTransform anchors/pivot/size as plain math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPositionCore(Vector3 v) { m_LocalPosition = v; }
        internal virtual void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalRotation = src.m_LocalRotation;
            m_LocalScale = src.m_LocalScale;
        }

        // ---- local ----

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPositionCore(value); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        // ---- world ----

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>
        /// The scales are multiplied axis by axis, and the rotations are ignored. Unity derives
        /// lossyScale from the world matrix, so under a rotated parent with non-uniform scale the
        /// two results differ.
        /// </summary>
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        /// <summary>A vector through the scales and rotations of this transform and its parents (no position).</summary>
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 w = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
            return m_Parent == null ? w : m_Parent.TransformVector(w);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_LocalRotation) * (v - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }
        public Transform root
        {
            get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
        }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index)
        {
            // Blank placeholder content (and its holder frame, and a scene's root) has every child asked for, by index as by name.
            while (index >= m_Children.Count && index < 64 && (Blank(this) || (gameObject.m_Holder && !gameObject.m_Destroyed)))
                Engine.CreatePlaceholderChild(gameObject, "child" + m_Children.Count, null, 0, null, out Component _, false);
            // The placeholder loop above is particular to this stub: Unity never creates children
            // here. Past it, an index that is still below zero or at least childCount throws, as
            // Unity's GetChild does.
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        // Moves along this transform's own axes (Space.Self).
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
        public void SetParent(Transform p, bool worldPositionStays) { Engine.SetParent(this, p, worldPositionStays); }

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.Child(part, false);
                // Blank placeholder content (and a scene's root) has every child asked for.
                if (next == null && Blank(t))
                    next = Engine.CreatePlaceholderChild(t.gameObject, part, null, 0, null, out Component _, false,
                        t.gameObject.m_PlaceholderKey == null ? null : t.gameObject.m_PlaceholderKey + "/" + part).transform;
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        static bool Blank(Transform t)
        {
            return (t.gameObject.m_Placeholder || t.gameObject.m_SceneRoot) && !t.gameObject.m_Destroyed;
        }

        // The child of that name, looking through placeholder holders.
        internal Transform Child(string n, bool activeOnly)
        {
            foreach (Transform c in m_Children)
            {
                if (c.gameObject.m_Destroyed || (activeOnly && !c.gameObject.activeSelf)) continue;
                if (c.gameObject.m_Holder)
                {
                    Transform inner = c.Child(n, activeOnly);
                    if (inner != null) return inner;
                }
                else if (c.gameObject.name == n) return c;
            }
            return null;
        }
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (t == parent) return true;
            return false;
        }
        public int GetSiblingIndex()
        {
            if (m_Parent != null) return m_Parent.m_Children.IndexOf(this);
            return Engine.RootIndex(this);
        }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) { Engine.SetRootIndex(this, index); return; }
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public RectTransform() { }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot;
            }
            else
            {
                m_AnchoredPosition = new Vector2(src.m_LocalPosition.x, src.m_LocalPosition.y);
            }
        }

        Rect ParentRect()
        {
            if (m_Parent is RectTransform p) return p.rect;
            return new Rect(0f, 0f, 0f, 0f);
        }
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return pr.position + Vector2.Scale(pr.size, a);
        }
        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_LocalPosition.z);
        }
        internal override void SetLocalPositionCore(Vector3 v)
        {
            m_AnchoredPosition = new Vector2(v.x, v.y) - AnchorReference();
            m_LocalPosition = new Vector3(v.x, v.y, v.z);
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public enum Axis { Horizontal, Vertical }

        /// <summary>Sets the width or height, keeping the anchors (the size delta takes what the anchors do not give).</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parent = ParentRect().size;
            int i = (int)axis;
            Vector2 d = m_SizeDelta;
            d[i] = size - parent[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = d;
        }
        // The upper right corner relative to the upper right anchor; setting it keeps the lower left corner.
        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + new Vector2(m_SizeDelta.x * (1f - m_Pivot.x), m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
            }
        }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        // The lower left corner relative to the lower left anchor; setting it keeps the upper right corner.
        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, new Vector2(1f, 1f) - m_Pivot);
            }
        }
        public Rect rect
        {
            get
            {
                Vector2 size;
                if (!(m_Parent is RectTransform) && Engine.IsScreenCanvas(gameObject))
                    size = new Vector2(Screen.width, Screen.height);
                else
                    size = Vector2.Scale(ParentRect().size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-Vector2.Scale(m_Pivot, size), size);
            }
        }
        /// <summary>
        /// The four corners come in Unity's order: bottom left, top left, top right, bottom right.
        /// Unity logs an error and returns when the array is null or shorter than four. This stub
        /// has no such check, so a null array throws NullReferenceException and a short one throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}

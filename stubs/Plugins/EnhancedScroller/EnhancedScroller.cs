// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller.EnhancedScroller), written from the game's callers.
// ReloadData asks the delegate for the count and the sizes, lays the cells out along the scroll
// direction and builds cell views only for the visible range (the viewport is this object's
// RectTransform size, or the screen when that is 0); scrolling moves the range, recycling views.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }

        public enum LoopJumpDirectionEnum { Closest, Up, Down }

        /// <summary>Which edge of the cell a jump puts at the top of the viewport.</summary>
        public enum CellViewPositionEnum { Before, After }

        public enum TweenType
        {
            immediate, linear, spring,
            easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
            easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
            easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
            easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
            easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
        }

        public ScrollDirectionEnum scrollDirection;
        public float spacing;
        public RectOffset padding = new RectOffset();

        [NonSerialized] public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        [NonSerialized] public CellViewWillRecycleDelegate cellViewWillRecycle;
        [NonSerialized] public ScrollerScrolledDelegate scrollerScrolled;

        IEnhancedScrollerDelegate _delegate;
        bool _reloadData;
        ScrollRect _scrollRect;
        HorizontalOrVerticalLayoutGroup _layoutGroup;
        RectTransform _container;
        RectTransform _recycled;
        float _scrollPosition;
        float _lastViewport = -1;
        bool _syncing;
        Tween _jumpTween;
        readonly List<float> _sizes = new List<float>();
        readonly List<float> _offsets = new List<float>();
        readonly List<EnhancedScrollerCellView> _active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> _recycledViews = new List<EnhancedScrollerCellView>();
        float _contentSize;
        int _startIndex;
        int _endIndex = -1;

        /// <summary>Setting the delegate reloads the data on the next Update.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set
            {
                _delegate = value;
                _reloadData = true;
            }
        }

        public ScrollRect ScrollRect
        {
            get
            {
                Init();
                return _scrollRect;
            }
        }

        /// <summary>The viewport size along the scroll direction.</summary>
        public float ScrollRectSize
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                float size = 0;
                if (rt != null)
                {
                    size = scrollDirection == ScrollDirectionEnum.Vertical ? rt.rect.height : rt.rect.width;
                }
                // Falling back to the screen's height or width when the rect measures 0 is this
                // stub's own; the plug-in reports the scroll rect's size as it is, 0 included.
                if (size <= 0)
                {
                    size = scrollDirection == ScrollDirectionEnum.Vertical ? Screen.height : Screen.width;
                }
                return size;
            }
        }

        public float ScrollSize { get { return Mathf.Max(_contentSize - ScrollRectSize, 0); } }

        public float ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                Init();
                float v = Mathf.Clamp(value, 0, ScrollSize);
                if (v == _scrollPosition && _lastViewport >= 0)
                {
                    return;
                }
                _scrollPosition = v;
                SyncScrollRect();
                RefreshVisible(false);
                scrollerScrolled?.Invoke(this, NormalizedVector(), _scrollPosition);
            }
        }

        public float NormalizedScrollPosition { get { return ScrollSize > 0 ? _scrollPosition / ScrollSize : 0; } }

        public int NumberOfCells { get { return _delegate != null ? _delegate.GetNumberOfCells(this) : 0; } }

        /// <summary>The last cell shown in the viewport (-1: none).</summary>
        public int EndDataIndex { get { return _endIndex; } }

        /// <summary>A jump (JumpToDataIndex with a tween) is under way.</summary>
        public bool IsTweening { get { return _jumpTween != null; } }

        /// <summary>The scroll rect's velocity (a drag's inertia; 0 while nothing moves it).</summary>
        public Vector2 Velocity
        {
            get { Init(); return _scrollRect.velocity; }
            set { Init(); _scrollRect.velocity = value; }
        }

        /// <summary>The cell at a scroll position (the first before 0, the last past the end).</summary>
        public int GetCellViewIndexAtPosition(float position)
        {
            int i = 0;
            while (i + 1 < _offsets.Count && _offsets[i + 1] <= position)
            {
                i++;
            }
            return i;
        }

        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Update()
        {
            if (_reloadData)
            {
                ReloadData();
            }
            else if (_lastViewport >= 0 && ScrollRectSize != _lastViewport)
            {
                _scrollPosition = Mathf.Clamp(_scrollPosition, 0, ScrollSize);
                RefreshVisible(false);
            }
        }

        // The container of the cell views ("Container", the ScrollRect's content, laid out by a layout
        // group as in the plug-in) and the inactive one of the recycled views.
        void Init()
        {
            if (_container != null)
            {
                return;
            }
            bool vertical = scrollDirection == ScrollDirectionEnum.Vertical;
            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect == null)
            {
                _scrollRect = gameObject.AddComponent<ScrollRect>();
            }
            _scrollRect.vertical = vertical;
            _scrollRect.horizontal = !vertical;
            if (transform is RectTransform self)
            {
                _scrollRect.viewport = self;
            }
            var container = new GameObject("Container", typeof(RectTransform));
            _container = (RectTransform)container.transform;
            _container.SetParent(transform, false);
            _container.anchorMin = vertical ? new Vector2(0, 1) : new Vector2(0, 0);
            _container.anchorMax = vertical ? new Vector2(1, 1) : new Vector2(0, 1);
            _container.pivot = vertical ? new Vector2(0.5f, 1) : new Vector2(0, 0.5f);
            _container.anchoredPosition = Vector2.zero;
            _container.sizeDelta = Vector2.zero;
            HorizontalOrVerticalLayoutGroup layout = vertical
                ? (HorizontalOrVerticalLayoutGroup)container.AddComponent<VerticalLayoutGroup>()
                : container.AddComponent<HorizontalLayoutGroup>();
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = false;
            _layoutGroup = layout;
            _scrollRect.content = _container;
            var recycled = new GameObject("Recycled Cells", typeof(RectTransform));
            _recycled = (RectTransform)recycled.transform;
            _recycled.SetParent(transform, false);
            recycled.SetActive(false);
            _scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
        }

        // A drag or the ScrollRect moved the content: the scroll position follows it.
        void OnScrollRectValueChanged(Vector2 val)
        {
            if (_syncing)
            {
                return;
            }
            Vector2 p = _container.anchoredPosition;
            float pos = scrollDirection == ScrollDirectionEnum.Vertical ? p.y : -p.x;
            _scrollPosition = Mathf.Clamp(pos, 0, ScrollSize);
            RefreshVisible(false);
            scrollerScrolled?.Invoke(this, val, _scrollPosition);
        }

        Vector2 NormalizedVector()
        {
            float n = NormalizedScrollPosition;
            return scrollDirection == ScrollDirectionEnum.Vertical ? new Vector2(0, 1f - n) : new Vector2(n, 0);
        }

        void SyncScrollRect()
        {
            _syncing = true;
            try
            {
                Vector2 p = _container.anchoredPosition;
                _container.anchoredPosition = scrollDirection == ScrollDirectionEnum.Vertical
                    ? new Vector2(p.x, _scrollPosition)
                    : new Vector2(-_scrollPosition, p.y);
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>
        /// Asks the delegate for the cells again and rebuilds the visible views, at
        /// scrollPositionFactor (0 = start, 1 = end) of the scroll size.
        /// </summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            Init();
            _reloadData = false;
            RecycleAll();
            _sizes.Clear();
            _offsets.Clear();
            int count = _delegate != null ? _delegate.GetNumberOfCells(this) : 0;
            float lead = scrollDirection == ScrollDirectionEnum.Vertical ? padding.top : padding.left;
            float trail = scrollDirection == ScrollDirectionEnum.Vertical ? padding.bottom : padding.right;
            float pos = lead;
            for (int i = 0; i < count; i++)
            {
                float size = _delegate.GetCellViewSize(this, i);
                _offsets.Add(pos);
                _sizes.Add(size);
                pos += size + (i < count - 1 ? spacing : 0);
            }
            _contentSize = pos + trail;
            _layoutGroup.spacing = spacing;
            _layoutGroup.padding = new RectOffset(padding.left, padding.right, padding.top, padding.bottom);
            if (scrollDirection == ScrollDirectionEnum.Vertical)
            {
                _container.sizeDelta = new Vector2(_container.sizeDelta.x, _contentSize);
            }
            else
            {
                _container.sizeDelta = new Vector2(_contentSize, _container.sizeDelta.y);
            }
            _scrollPosition = Mathf.Clamp(scrollPositionFactor * ScrollSize, 0, ScrollSize);
            SyncScrollRect();
            RefreshVisible(true);
        }

        /// <summary>Removes every cell view, visible and recycled.</summary>
        public void ClearAll()
        {
            ClearActive();
            ClearRecycled();
        }

        void ClearActive()
        {
            RecycleAll();
            _startIndex = 0;
            _endIndex = -1;
        }

        void ClearRecycled()
        {
            foreach (EnhancedScrollerCellView view in _recycledViews)
            {
                if (view != null)
                {
                    DestroyImmediate(view.gameObject);
                }
            }
            _recycledViews.Clear();
        }

        /// <summary>
        /// A view from the prefab for the delegate to fill: a recycled one of the same kind, or a
        /// new copy of the prefab's object, under the container.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Init();
            EnhancedScrollerCellView view = null;
            for (int i = 0; i < _recycledViews.Count; i++)
            {
                EnhancedScrollerCellView r = _recycledViews[i];
                if (r != null && SameKind(r, cellPrefab))
                {
                    view = r;
                    _recycledViews.RemoveAt(i);
                    break;
                }
            }
            if (view == null)
            {
                GameObject go = Instantiate(cellPrefab.gameObject);
                view = (EnhancedScrollerCellView)go.GetComponent(cellPrefab.GetType());
                view.sourcePrefab = cellPrefab;
                view.cellIdentifier = cellPrefab.cellIdentifier;
            }
            view.transform.SetParent(_container, false);
            view.transform.localScale = Vector3.one;
            // A view made from an inactive template, or a recycled one, shows again.
            view.gameObject.SetActive(true);
            return view;
        }

        /// <summary>
        /// Matching by the source prefab when both identifiers are empty is this stub's own. The
        /// plug-in recycles by cellIdentifier alone, so there, views of different prefabs that have
        /// no identifier are handed out for each other.
        /// </summary>
        static bool SameKind(EnhancedScrollerCellView view, EnhancedScrollerCellView prefab)
        {
            if (!string.IsNullOrEmpty(prefab.cellIdentifier) || !string.IsNullOrEmpty(view.cellIdentifier))
            {
                return view.cellIdentifier == prefab.cellIdentifier;
            }
            return view.sourcePrefab == prefab;
        }

        /// <summary>
        /// Scrolls so that the cell sits at scrollerOffset (0 top .. 1 bottom of the viewport),
        /// cellOffset (0..1) of the cell at that point; at once or tweened over tweenTime.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null, LoopJumpDirectionEnum loopJumpDirection = LoopJumpDirectionEnum.Closest, bool forceCalculateRange = false)
        {
            // loopJumpDirection and forceCalculateRange are ignored here, and this stub has no
            // loop mode. The plug-in uses them when looping is on.
            Init();
            if (_offsets.Count == 0)
            {
                jumpComplete?.Invoke();
                return;
            }
            int i = Mathf.Clamp(dataIndex, 0, _offsets.Count - 1);
            float target = _offsets[i] - scrollerOffset * ScrollRectSize + cellOffset * _sizes[i];
            if (useSpacing)
            {
                target -= spacing * scrollerOffset;
            }
            target = Mathf.Clamp(target, 0, ScrollSize);
            if (_jumpTween != null)
            {
                _jumpTween.Kill();
                _jumpTween = null;
            }
            if (tweenType == TweenType.immediate || tweenTime <= 0)
            {
                ScrollPosition = target;
                jumpComplete?.Invoke();
                return;
            }
            _jumpTween = DOTween.To(() => ScrollPosition, v => ScrollPosition = v, target, tweenTime)
                .SetEase(ToEase(tweenType))
                .SetTarget(this)
                .OnComplete(() =>
                {
                    _jumpTween = null;
                    jumpComplete?.Invoke();
                });
        }

        /// <summary>Scrolls at once so that the cell's start (Before) or end (After) is at the top.</summary>
        public void JumpToDataIndex(int dataIndex, CellViewPositionEnum position, bool useSpacing = true)
        {
            JumpToDataIndex(dataIndex, 0, position == CellViewPositionEnum.After ? 1 : 0, useSpacing);
        }

        /// <summary>Has each visible cell view refresh itself (RefreshCellView).</summary>
        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView view in _active.ToArray())
            {
                if (view != null)
                {
                    view.RefreshCellView();
                }
            }
        }

        static Ease ToEase(TweenType t)
        {
            switch (t)
            {
                case TweenType.linear: return Ease.Linear;
                case TweenType.spring: return Ease.OutElastic;
            }
            string name = t.ToString();
            if (name.StartsWith("ease"))
            {
                Ease e;
                if (Enum.TryParse(name.Substring(4), out e))
                {
                    return e;
                }
            }
            return Ease.Linear;
        }

        void RecycleAll()
        {
            foreach (EnhancedScrollerCellView view in _active.ToArray())
            {
                Recycle(view);
            }
            _active.Clear();
        }

        void Recycle(EnhancedScrollerCellView view)
        {
            _active.Remove(view);
            if (view == null)
            {
                return;
            }
            cellViewWillRecycle?.Invoke(view);
            view.transform.SetParent(_recycled, false);
            _recycledViews.Add(view);
            cellViewVisibilityChanged?.Invoke(view);
        }

        // Keeps a view for each cell overlapping the viewport at the scroll position.
        void RefreshVisible(bool force)
        {
            float viewport = ScrollRectSize;
            _lastViewport = viewport;
            int count = _offsets.Count;
            int start = 0, end = -1;
            if (count > 0)
            {
                float from = _scrollPosition, to = _scrollPosition + viewport;
                start = count;
                for (int i = 0; i < count; i++)
                {
                    if (_offsets[i] + _sizes[i] > from)
                    {
                        start = i;
                        break;
                    }
                }
                if (start >= count)
                {
                    start = count - 1;
                }
                end = start;
                while (end + 1 < count && _offsets[end + 1] < to)
                {
                    end++;
                }
            }
            if (!force && start == _startIndex && end == _endIndex && _active.Count == end - start + 1)
            {
                return;
            }
            foreach (EnhancedScrollerCellView view in _active.ToArray())
            {
                if (view == null || view.cellIndex < start || view.cellIndex > end)
                {
                    Recycle(view);
                }
            }
            _startIndex = start;
            _endIndex = end;
            for (int i = start; i <= end && _delegate != null; i++)
            {
                if (_active.Exists(v => v.cellIndex == i))
                {
                    continue;
                }
                EnhancedScrollerCellView view = _delegate.GetCellView(this, i, i);
                if (view == null)
                {
                    continue;
                }
                if (view.transform.parent != _container)
                {
                    view.transform.SetParent(_container, false);
                }
                view.cellIndex = i;
                Place(view, i);
                _active.Add(view);
                cellViewVisibilityChanged?.Invoke(view);
            }
            _active.Sort((a, b) => a.cellIndex.CompareTo(b.cellIndex));
            for (int i = 0; i < _active.Count; i++)
            {
                _active[i].transform.SetSiblingIndex(i);
            }
        }

        // Where a layout group puts the cell: from the top-left corner, at its offset along the axis.
        void Place(EnhancedScrollerCellView view, int i)
        {
            // The plug-in leaves placement to its layout group, with a leading and a trailing
            // padder object sized to cover the cells that are not shown. This stub sets each
            // cell's anchors, size and anchored position itself.
            RectTransform rt = view.transform as RectTransform;
            if (rt == null)
            {
                return;
            }
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = new Vector2(0, 1);
            Vector2 size = rt.sizeDelta;
            if (scrollDirection == ScrollDirectionEnum.Vertical)
            {
                size.y = _sizes[i];
                rt.sizeDelta = size;
                rt.anchoredPosition = new Vector2(padding.left + size.x * rt.pivot.x, -(_offsets[i] + size.y * (1 - rt.pivot.y)));
            }
            else
            {
                size.x = _sizes[i];
                rt.sizeDelta = size;
                rt.anchoredPosition = new Vector2(_offsets[i] + size.x * rt.pivot.x, -(padding.top + size.y * (1 - rt.pivot.y)));
            }
        }
    }
}

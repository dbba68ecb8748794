// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller.EnhancedScrollerCellView), written from the game's callers.
using System;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>Base of a cell view: the scroller sets its cell index.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Cell views with the same identifier are recycled for each other.</summary>
        public string cellIdentifier;

        [NonSerialized]
        public int cellIndex;

        // The prefab this view was made from, to recycle views of unnamed prefabs apart.
        [NonSerialized]
        internal EnhancedScrollerCellView sourcePrefab;

        /// <summary>Called by the scroller's RefreshActiveCellViews; a view shows its data again.</summary>
        public virtual void RefreshCellView() { }
    }

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
}

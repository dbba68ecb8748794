/*
 * Feeds a list of event banners to an EnhancedScroller by acting as its delegate. Start registers
 * this object and fills six sample entries with ids 1 to 6. The scroller then asks for the count,
 * a fixed cell size and a cell view for each visible index.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class EventBannarScrollControl : MonoBehaviour, IEnhancedScrollerDelegate
{
    List<EventBannarData> m_data;
    public EnhancedScroller m_scroller;
    public EnhancedScrollerCellView m_cellViewPrefab;
    public float m_CellSize = 100f;

    void Start()
    {
        m_scroller.Delegate = this;
        m_data = new List<EventBannarData>();

        m_data.Add(new EventBannarData { _id = 1 });
        m_data.Add(new EventBannarData { _id = 2 });
        m_data.Add(new EventBannarData { _id = 3 });
        m_data.Add(new EventBannarData { _id = 4 });
        m_data.Add(new EventBannarData { _id = 5 });
        m_data.Add(new EventBannarData { _id = 6 });
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The prefab must carry an EventBannarCellView, because the as cast returns null otherwise
        // and the next line would throw.
        EventBannarCellView cellView = scroller.GetCellView(m_cellViewPrefab) as EventBannarCellView;

        cellView.name = "Hoge" + dataIndex.ToString();
        cellView.SetData(m_data[dataIndex]);

        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row gets the same height, m_CellSize (100 by default), whatever dataIndex is.
        return m_CellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return m_data.Count;
    }
}

/*
 * Drives an EnhancedScroller as its delegate, handing it one recycled UserListCellView per user in
 * the list it is given. Set replaces the data, reloads the scroller and starts a three-second
 * timer. The timer pushes a growing counter to every active cell's ChangeContent, so all rows
 * switch content in step. Cell body clicks are relayed through this list's own OnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using EnumDef = Def.Enum;
using UniRx;
using System;

public class UserListPopUpContent : MonoBehaviour, IEnhancedScrollerDelegate
{
    public UserListCellView.ContentType m_contentType;
    /// <summary>
    /// Last tick count sent to cells; new cells start at it so they match rows already on screen.
    /// </summary>
    protected int m_contentNum;

    [Header("EnhancedScrollder")]
    public EnhancedScroller m_scroller;
    public UserListCellView m_cellPrefab;

    /// <summary>
    /// Every row has the same height.
    /// </summary>
    protected readonly float m_cellsize = 92;

    protected List<TUser> m_cellDataList = new List<TUser>();

    public Subject<TUser> OnClick = new Subject<TUser>();

    protected CompositeDisposable m_disposable = new CompositeDisposable();

    /// <summary>
    /// Must run before the scroller asks for cells, since it registers this object as the delegate.
    /// </summary>
    public virtual void Initialize()
    {
        m_scroller.Delegate = this;
    }

    public virtual void Set(List<TUser> aList)
    {
        m_cellDataList = aList;
        m_scroller.ReloadData();

        // Disposing the previous timer keeps one interval per list; a fresh CompositeDisposable
        // follows, since a disposed one would dispose anything added to it.
        if (!m_disposable.IsDisposed)
            m_disposable.Dispose();
        
		m_disposable = new CompositeDisposable();

        m_contentNum = 0;
        Observable.Interval(TimeSpan.FromSeconds(3))
        .Subscribe(n =>
        {
            // The first tick has n 0, so the counter is 1 after three seconds and 2 after six;
            // with two groups, ChangeContent turns these into 1, 0, 1 and so on.
            m_contentNum = (int)n + 1;
            var listcell = this.transform.GetComponentsInChildren<UserListCellView>();

            for (int i = 0; i < listcell.Length; ++i)
                listcell[i].ChangeContent(m_contentNum);
        })
        .AddTo(m_disposable)
        .AddTo(this);
    }

    public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Cells are recycled, so each one is refilled and synced to the current counter.
        var cell = scroller.GetCellView(m_cellPrefab) as UserListCellView;

        cell.SetData(m_cellDataList[dataIndex], m_contentType);
        cell.ChangeContent(m_contentNum);
        // A recycled cell keeps its OnClick, so the relay subscription is made once per cell
        // instance and lives as long as the cell.
        if (cell.OnClick == null)
        {
            cell.OnClick = new Subject<TUser>();
            cell.OnClick
            .Subscribe(u => { OnClick.OnNext(u); })
            .AddTo(cell);
        }
        return cell;
    }

    public virtual float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return m_cellsize;
    }

    public virtual int GetNumberOfCells(EnhancedScroller scroller)
    {
        return m_cellDataList.Count;
    }
}

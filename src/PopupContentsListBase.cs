/*
 * Base for popups whose contents are an EnhancedScroller list; subclasses supply the scroller's
 * three callbacks. Awake finds the scroller, the SortFilter2 panel and the parent popup, then
 * hooks the popup's open-done event. That event runs OnBeforeOpenTween, plays every active child
 * TweenPos, and calls OnPopupOpen one frame after the last tween finishes.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public abstract class PopupContentsListBase : MonoBehaviour, IEnhancedScrollerDelegate
{
	protected PopUpBase _PopUpBase;
	public EnhancedScrollerCellView _CellView;
	protected EnhancedScroller _Scroller;
	protected SortFilter2 _SortFilter2;

	public EnhancedScroller _scroller
	{
		get
		{
			return this._Scroller;
		}
	}

	/// <summary>
	/// Both this and _filterInfo read the SortFilter2 found in Awake, so they work only when such a
	/// child exists.
	/// </summary>
	protected List<int> _sortInfo
	{
		get
		{
			return this._SortFilter2._SortList;
		}
	}

	protected List<int> _filterInfo
	{
		get
		{
			return this._SortFilter2._FilterList;
		}
	}

	protected virtual void OnBeforeOpenTween()
	{
	}

	/// <summary>
	/// Overrides must call base.Awake. A PopUpBase parent is required, and any _OnOpenDone handler
	/// already set on it is replaced.
	/// </summary>
	protected virtual void Awake()
	{
		this._Scroller = base.GetComponentInChildren<EnhancedScroller>();
		this._SortFilter2 = base.GetComponentInChildren<SortFilter2>();
		this._PopUpBase = base.GetComponentInParent<PopUpBase>();
		this._PopUpBase._OnOpenDone = delegate(PopUpBase pop)
		{
			this.OnBeforeOpenTween();
			List<TweenPos> componentsInChildrenList = base.gameObject.GetComponentsInChildrenList<TweenPos>(false);
			// Counts unfinished tweens. With no active TweenPos children the loop never runs, so
			// OnPopupOpen is never called.
			int job = componentsInChildrenList.Count;
			foreach (TweenPos current in componentsInChildrenList)
			{
				current.Run(delegate(GameObject go)
				{
					job--;
					if (job == 0)
					{
						this.WaitForFrames(1, delegate
						{
							this.OnPopupOpen();
						});
					}
				}, false);
			}
		};
	}

	public virtual void OnPopupOpen()
	{
	}

	public abstract int GetNumberOfCells(EnhancedScroller scroller);

	public abstract float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

	public abstract EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
}

/*
 * A popup that lists arbitrary data objects in an EnhancedScroller and has optional OK and Cancel
 * buttons. A caller creates it with the factory, sets a cell prefab and the data, then calls Show.
 * Show binds the buttons, makes this popup the scroller's delegate and reloads the scroller
 * whenever the open effect signals. Each cell receives its data object, and clicks on the cell are
 * forwarded through OnClickNode. The cell height is static, so every instance shares it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PopupObjList : PopUpBase, IEnhancedScrollerDelegate
{
	[SerializeField]
	public ButtonInstantiater btnOk;
	[SerializeField]
	private ButtonInstantiater btnCancel;
	[SerializeField]
	private Text txtTitle;
	[SerializeField]
	private Text txtMsg;

	public EnhancedScroller m_scroller;

	EnhancedNode nodePrefab;


	/// <summary>
	/// The data items in display order; there is one cell per item.
	/// </summary>
	public List<object> NodeObjectDatas = new List<object>();

	public Subject<EnhancedNode> OnClickNode = new Subject<EnhancedNode>();

	/// <summary>
	/// Subscriptions keyed by cell index; refilling the same index disposes the previous set first.
	/// </summary>
	Dictionary<int, CompositeDisposable> CompositeDisposables = new Dictionary<int, CompositeDisposable>();

	/// <summary>
	/// Sets the shared cell height and instantiates the list popup prefab through PopUpMan.
	/// </summary>
	public static PopupObjList CreatePopup( int cellSize = 110, string node_path = "" )
	{
		m_cellSize = cellSize;

		GameObject lObj = Resources.Load<GameObject>("PopUp/PopupObjList");
		GameObject lIns = SingletonBehaviour<PopUpMan>.i.InstantiatePopUp(lObj);

		var K = lIns.GetComponent<PopupObjList>();

		return K;
	}

  	public static PopupObjList CreatePopupNew(int cellSize = 110, string node_path = "")
    {
        m_cellSize = cellSize;

        GameObject lObj = Resources.Load<GameObject>("PopUp/PopupObjList");
        GameObject lIns = SingletonBehaviour<PopUpMan>.i.InstantiatePopUp(lObj);

        var K = lIns.GetComponent<PopupObjList>();

        return K;
    }

	public void SetNodePrefab(string node_path, bool aAutoCellSize = false, Action<EnhancedNode> aOnGetCellView = null)
	{
		GameObject lObj = Resources.Load<GameObject>(node_path);

		SetNodePrefab(lObj, aAutoCellSize, aOnGetCellView);
	}

	/// <summary>
	/// A null prefab keeps the current nodePrefab. With aAutoCellSize, the cell height becomes the
	/// prefab's RectTransform height; for example, a sizeDelta.y of 96 gives 96-unit cells for
	/// every instance.
	/// </summary>
	public void SetNodePrefab(GameObject prefab, bool aAutoCellSize = false, Action<EnhancedNode> aOnGetCellView = null)
	{
		if (prefab != null)
		{
			nodePrefab = prefab.GetComponent<EnhancedNode>();
		}

		if (aAutoCellSize)
		{
			m_cellSize = nodePrefab.GetComponent<RectTransform>().sizeDelta.y;
		}

		_OnGetCellView = aOnGetCellView;
	}

	public void SetMsg(string msg )
	{
		if (this.txtMsg != null)
		{
			this.txtMsg.text = msg;
		}
	}

	/// <summary>
	/// Copies the items as objects and replaces any earlier data; the scroller shows them after
	/// ReloadData or when the open effect signals.
	/// </summary>
	public void SetNodeData<T>(List<T> nodes )
    {   
		NodeObjectDatas.Clear();

		foreach (var Im in nodes)
			NodeObjectDatas.Add(Im);
	}

	public void SetNodeData<T>(T[] nodes )
	{
		NodeObjectDatas.Clear();

		foreach (var Im in nodes)
			NodeObjectDatas.Add(Im);
	}

	public void ReloadData()
	{
		m_scroller.ReloadData(0.0f);
	}

	public void ClearAll()
	{
		// Forgets the per-cell subscriptions and clears the scroller's cells.
		CompositeDisposables.Clear();
		m_scroller.ClearAll();
	}

	public void Show(string title, string okBtnName = "", Action onOk = null, string cancelBtnName = "", Action onCancel = null)
	{
		// The buttons shown depend on which callbacks are given: both, OK only or Cancel only. If
		// neither is given, the buttons and labels stay as they were.
		txtTitle.text = title;
		m_scroller.Delegate = this;

		if (onOk != null && onCancel != null)
		{
			btnOk.gameObject.SetActive(true);
			btnCancel.gameObject.SetActive(true);

			btnOk._text.text = okBtnName;
			btnCancel._text.text = cancelBtnName;

			btnOk._button.SetOnClick(null, _ =>
			{
				if (onOk != null)
				{
					onOk();
				}
			});

			btnCancel._button.SetOnClick(null, _ =>
			{
				if (onCancel != null)
				{
					onCancel();
				}
			});

		}
		else if (onOk != null && onCancel == null)
		{
			btnOk.gameObject.SetActive(true);
			btnOk._text.text = okBtnName;

			btnCancel.gameObject.SetActive(false);
			btnOk._button.SetOnClick(null, _ =>
			{
				if (onOk != null)
				{
					onOk();
				}
			});
		}
		else if (onOk == null && onCancel != null)
		{
			btnOk.gameObject.SetActive(false);

			btnCancel.gameObject.SetActive(true);
			btnCancel._text.text = cancelBtnName;
			btnCancel._button.SetOnClick(null, _ =>
			{
				if (onCancel != null)
				{
					onCancel();
				}
			});
		}

		// Reloads on every OnOpenEndEffect value, which PopUpBase sends both when opening
		// completes and when closing.
		this.OnOpenEndEffect.Subscribe(_=>{
			this.m_scroller.ReloadData();
		});

		if (onOk != null)
		{
			// Registered buttons are enabled by PopUpBase after the open effect finishes.
			var lBtn = new PopUpButton(btnOk._button, PopUpButtonType.Yes, onOk);
			this._addButtonList.Add(lBtn);

		}

		if (onCancel != null)
		{
			var lBtn = new PopUpButton(btnCancel._button, PopUpButtonType.Close, onCancel);
			this._addButtonList.Add(lBtn);
		}
	}


	#region EnhancedScroller Event

	/// <summary>
	/// Written by CreatePopup and SetNodePrefab and returned for every cell of every instance.
	/// </summary>
	static float m_cellSize = 110;

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return NodeObjectDatas.Count;
	}

	Action<EnhancedNode > _OnGetCellView;

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return m_cellSize;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// Gets a recycled or new cell of nodePrefab from the scroller and binds the data item at
		// dataIndex to it.
		EnhancedNode node = scroller.GetCellView( nodePrefab) as EnhancedNode;
		node.gameObject.SetActive(true);

		node.NodeObjInfo = NodeObjectDatas[dataIndex];

		// The subscriptions for this cell slot from its previous fill are disposed before new ones
		// are made.
		if( CompositeDisposables.ContainsKey( cellIndex ))
		{
			CompositeDisposables[cellIndex].Dispose();
			CompositeDisposables[cellIndex] = null;
		}

		CompositeDisposables[cellIndex] = new CompositeDisposable();

		if (node._targetButton)
		{
			// Both the button click and the node's OnClicObjButton stream forward the node through
			// OnClickNode.
			node._targetButton.SetOnClick(null, _ =>
			{
				OnClickNode.OnNext(node);
			});

			node.OnClicObjButton.Subscribe(_=>
			{
				OnClickNode.OnNext(node);
			}).AddTo(CompositeDisposables[cellIndex]);
		}	

		// Lets the caller fill the cell after its data has been bound.
		if( _OnGetCellView != null )
		{
			_OnGetCellView(node);
		}

		return node;	
	}

	#endregion
}

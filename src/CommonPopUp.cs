/*
 * A popup window that is built through chained setters: title and body text, an optional content
 * prefab loaded from Resources into the content area, and buttons created by type from one of
 * three prefabs. Each added button gets a label and a click handler that plays the type's sound
 * and then calls the caller's action, and it is recorded in the inherited button list, which
 * OnEnable walks to re-enable buttons. The popup can also drive an EnhancedScroller: SetNodePrefab
 * and SetNodeData or SetNodeDataSplit fill NodeObjectDatas, EnableEnhanced makes this the
 * delegate, and ReloadData makes the scroller request cells. Each cell receives its data item, its
 * index and the shared OnClickData subject, and clicks on a node's button are pushed through
 * OnClickNode.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;

public class CommonPopUp : PopUpBase, IEnhancedScrollerDelegate
{
	[SerializeField]
	public RectTransform rect_buttonArea;

	[SerializeField]
	public RectTransform rect_buttonAread;

	[SerializeField]
	public RectTransform rect_contentArea;

	[SerializeField]
	public GameObject go_positiveButtonPrefab;

	[SerializeField]
	GameObject go_negativeButtonPrefab;

	[SerializeField]
	GameObject go_APCloseButtonPrefab;

	[SerializeField]
	Text txt_titleText;

	[SerializeField]
	Text txt_body;

	private bool _AutoClose;

	public Action _OnExit;
	/// <summary>
	/// Any assignment, true or false, schedules Close(0.2f) to run after 0.75 seconds; the value
	/// itself is only stored in _AutoClose.
	/// </summary>
	public bool _autoClose
    {
        set
        {
            this.WaitForSeconds(0.75f, () =>
            {
                this.Close(0.2f);
            });

            _AutoClose = value;
        }
    }

	public const string YES_BUTTON_TEXT = "はい";
	public const string NO_BUTTON_TEXT = "いいえ";
	public const string CLOSE_BUTTON_TEXT = "閉じる";
	public const string CLOSED_BUTTON_TEXT = "閉じる";

	/// <summary>
	/// Static, so SetCellViewSize changes the cell height for every CommonPopUp instance, not just
	/// this one.
	/// </summary>
	private static float m_cellSize = 110;
	public EnhancedUI.EnhancedScroller.EnhancedScroller m_scroller;
	public EnhancedNode nodePrefab;

	[SerializeField]
	GameObject goEnhanced;

	/// <summary>
	/// Keyed by scroller cell index; GetCellView adds an entry the first time it sees an index, and
	/// ClearAll empties it.
	/// </summary>
	Dictionary<int, CompositeDisposable> CompositeDisposables = new Dictionary<int, CompositeDisposable>();
	/// <summary>
	/// Buttons already wired to OnClickNode, so that recycled cell views do not get a second
	/// handler.
	/// </summary>
	public List<Button> ObservationButtons = new List<Button>();

	/// <summary>
	/// One item per scroller cell; after SetNodeDataSplit each item is itself a List&lt;object&gt;
	/// row.
	/// </summary>
	public List<object> NodeObjectDatas = new List<object>();

	private List<QuestInfo> _QuestInfoList;
	public List<QuestInfo> QuestInfoList {
		get { return _QuestInfoList; }
		set { _QuestInfoList = value; }
	}

	private bool _EnableEnhanced;
	/// <summary>
	/// Must be set true before ReloadData, otherwise the scroller has no delegate to ask for cell
	/// counts and views.
	/// </summary>
	public bool EnableEnhanced
	{
		set
		{
			if( value )
			{
				goEnhanced.SetActive(true);
				m_scroller.Delegate = this;
			}
			else
			{
				goEnhanced.SetActive(false);
				m_scroller.Delegate = null;
			}
			_EnableEnhanced = value;
		}
	}

	public Subject<EnhancedNode> OnClickNode = new Subject<EnhancedNode>();
	public Subject<object> OnClickData = new Subject<object>();
	public List<EnhancedNode> listCreateEnhancedNode = new List<EnhancedNode>();
	/// <summary>
	/// Read by dataIndex in GetCellView, so when it is non-empty it needs at least as many entries
	/// as NodeObjectDatas.
	/// </summary>
	public List<bool> listQuestClearFlag = new List<bool>();

	/// <summary>
	/// Turns back on the buttons that AddButton disabled when isBlock was true.
	/// </summary>
	void OnEnable() {
		for( int i = 0; i < _addButtonList.Count; i++ ) {
			_addButtonList[i]._button.enabled = true;
			Debug.Log( "その先に俺はいるぞ！" );
		}
	}

	public CommonPopUp SetTitle( string text ) {
		txt_titleText.text = text;
		return this;
	}

	/// <summary>
	/// Passing false keeps whatever alignment the text already has; it does not reset it.
	/// </summary>
	public CommonPopUp SetBody( string text, bool leftAlign = true ) {
		txt_body.text = text;
		if( leftAlign ) {
			txt_body.alignment = TextAnchor.MiddleLeft;
		}
		return this;
	}

	public void Rotate() {
		if( Window ) {
			Window.rotation = Quaternion.Euler( new Vector3( 0, 0, -90 ) );
		}
	}

	/// <summary>
	/// The asset is made inactive before Instantiate so the copy also starts inactive while it is
	/// parented, reset and moved to the POPUP layer, and is only activated afterwards.
	/// </summary>
	public GameObject SetContent( string contentPrefabPath, bool isRecetSizeDelta = true ) {
		var prefab = Resources.Load<GameObject>( contentPrefabPath );
        prefab.SetActive(false);
		var go = Instantiate( prefab );
		go.transform.SetParent( rect_contentArea );
		go.transform.ResetLocalTransform();
		go.SetLayerRecursively( LayerMask.NameToLayer( "POPUP" ), true );
		go.SetActive( true );

		var rect = go.GetComponent<RectTransform>();
		rect.anchoredPosition = Vector2.zero;
		if(isRecetSizeDelta){
			rect.sizeDelta = new Vector2(0, 0);
		}
		// コンテンツがあるときはボディを非表示
		if (_PopupSize == PopupSize.small) {
			txt_body.gameObject.SetActive (false);
		}

		return go;
	}

	public T SetContent<T>( string contentPrefabPath, bool isRecetSizeDelta = true)  {
		return SetContent( contentPrefabPath, isRecetSizeDelta ).GetComponent<T>();
	}

	public Button AddButton( PopUpButtonType buttonType, Action onClickEvent = null, string label = null, bool isBlock = true ) {
		Button button = null;
		// Set to 1 only for Closed, so Closed buttons go under rect_buttonAread and every other
		// type under rect_buttonArea.
		int max = 0;

		// prefab選別
		switch( buttonType ) {
			case PopUpButtonType.Yes:
			case PopUpButtonType.Close:
			case PopUpButtonType.YesOne:
				button = Instantiate( go_positiveButtonPrefab ).GetComponent<Button>();
				break;

			case PopUpButtonType.Closed:
				button = Instantiate( go_APCloseButtonPrefab ).GetComponent<Button>();
				max++;
				break;

			case PopUpButtonType.No:
			case PopUpButtonType.Back:
			case PopUpButtonType.FullBack:
				button = Instantiate( go_negativeButtonPrefab ).GetComponent<Button>();
				break;
		}

		// 親を決定
		if( max > 0 ) {
			button.gameObject.transform.SetParent( rect_buttonAread );
			max--;
		} else {
			button.gameObject.transform.SetParent( rect_buttonArea );
		}
		button.gameObject.transform.ResetLocalTransform();

		// buttonType毎にテキスト選別
		string text = string.Empty;
		switch( buttonType ) {
			case PopUpButtonType.YesOne:
				text = YES_BUTTON_TEXT;
				break;
			case PopUpButtonType.Yes:
				text = YES_BUTTON_TEXT;
				break;
			case PopUpButtonType.No:
				text = NO_BUTTON_TEXT;
				break;
			case PopUpButtonType.Close:
				text = CLOSE_BUTTON_TEXT;
				break;
			case PopUpButtonType.Closed:
				text = CLOSED_BUTTON_TEXT;
				break;
			case PopUpButtonType.Back:
				text = string.Empty;
				break;
			case PopUpButtonType.FullBack:
				text = string.Empty;
				break;
		}

		// 第3引数でテキストを指定されていた場合、一旦代入
		if( label != null ) {
			text = label;
		}

		// テキスト代入
		button.gameObject.transform.Find( "Text" ).gameObject.GetComponent<Text>().text = text;

		// ボタンにイベント追加、ちょい楽しいのでボタンに返り値付けます
		if( buttonType == PopUpButtonType.YesOne ) {
			button.SetOnClickOverrideOnce( onClickEvent: _ => {
				PlaySe( buttonType );
				onClickEvent?.Invoke();  // null条件演算子
			});
		} else {
			button.SetOnClickNoSound(null, _ => {
				PlaySe( buttonType );
				onClickEvent?.Invoke();  // null条件演算子
			}, false);
		}
		button.GetComponent<OnClickButton>()._IgnoreBlock = true;

		button.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );

		var b = new PopUpButton( button, buttonType, onClickEvent );
		_addButtonList.Add( b );

		// The button stays disabled until OnEnable re-enables every recorded button.
		if( isBlock ) {
			// バウンス防止
			button.enabled = false;
		}

		return button;
	}

	/// <summary>
	/// Yes plays the positive sound, and No, Close, Back and FullBack play the negative one; YesOne
	/// and Closed play nothing.
	/// </summary>
	void PlaySe( PopUpButtonType buttonType ) {
		switch( buttonType ) {
			case PopUpButtonType.Yes:
				SoundMan.i.PlaySe( SoundMan.SeType.UICommon_ButtonPositive, false );
				break;
			case PopUpButtonType.No:
			case PopUpButtonType.Close:
			case PopUpButtonType.Back:
			case PopUpButtonType.FullBack:
				SoundMan.i.PlaySe( SoundMan.SeType.UICommon_ButtonNegative, false );
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Returns the prefab's EnhancedNode, or null when nothing loads from the path; GetCellView
	/// takes its views from this prefab, so it must be set before ReloadData.
	/// </summary>
	public UnityEngine.Object SetNodePrefab(string node_path)
	{
		var nodePre = Resources.Load<GameObject>(node_path);
		if (nodePre != null)
		{
			this.nodePrefab = nodePre.GetComponent<EnhancedNode>();
		    return this.nodePrefab;

		}
        return null;
	}

    public void SetBG(int nm)
    {
		this.Window.gameObject.GetComponent<Image>().sprite = ResourceMan.i.GetBgSprite(nm);
		// An opaque white tint shows the new sprite with its own colours.
		this.Window.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);

    }

    public void SetCellViewSize(float size)
    {
		m_cellSize = size;
	}

    public VerticalLayoutGroup GetContainerVerticalLayoutGroup()
    {
        var container = m_scroller.transform.Find("Container");
        var verticalLayouutGroup = container.GetComponent<VerticalLayoutGroup>();
        if(verticalLayouutGroup != null)
        {
            return verticalLayouutGroup;
        }
        return null;
    }

    /// <summary>
    /// Moves Container under Viewport only when a Viewport child exists; ReloadData calls this
    /// after every reload.
    /// </summary>
    public void SetContainerInViewport()
    {
        var container = m_scroller.transform.Find("Container");
		var viewport = m_scroller.transform.Find("Viewport");

        if(viewport != null)
		{
			
			container.SetParent(viewport);
		}

	}

	public void SetNodeData<T>(List<T> nodes)
	{
		NodeObjectDatas.Clear();
		foreach (var node in nodes)
		{
		    NodeObjectDatas.Add(node);
		}
	}

	/// <summary>
	/// Groups items into rows of cnt. For example, five items with cnt 3 give [[a,b,c],[d,e]], and
	/// an empty list leaves NodeObjectDatas empty.
	/// </summary>
	public void SetNodeDataSplit<T>(List<T> nodes, int cnt)
	{
		NodeObjectDatas.Clear();
		var nodeObjectDatasSplit = new List<object>();
		int idx = 0;
		foreach (var node in nodes)
		{
			if (idx != 0 && idx % cnt == 0)
			{
				NodeObjectDatas.Add(nodeObjectDatasSplit);
				nodeObjectDatasSplit = new List<object>();
			}
			nodeObjectDatasSplit.Add(node);
			idx++;
		}
	    if (idx != 0)
	    {
	        NodeObjectDatas.Add(nodeObjectDatasSplit);
	    }
	}

	public void ReloadData()
	{
		m_scroller.ReloadData(0f);
		SetContainerInViewport();
	}

	/// <summary>
	/// ObservationButtons is not cleared here, so buttons wired earlier are still skipped by
	/// GetCellView.
	/// </summary>
	public void ClearAll()
	{
		CompositeDisposables.Clear();
        m_scroller.ClearAll();
	}
        
	public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
	{
		return NodeObjectDatas.Count;
	}

	/// <summary>
	/// Every row gets the same height, the shared m_cellSize.
	/// </summary>
	public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
	{
		return m_cellSize;
	}

	public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// listCreateEnhancedNode grows on every call, recycled views included, so it can hold the
		// same node more than once.
		var node = scroller.GetCellView(nodePrefab) as EnhancedNode;
		listCreateEnhancedNode.Add(node);
		node.gameObject.SetActive(true);
        node.OnClicData = this.OnClickData;
        node.NodeObjInfo = NodeObjectDatas[dataIndex];
		node._nodeButtonNum = dataIndex;

		// Quest主動型ノードに完了バッジをつける
		if ( QuestInfoList != null && listQuestClearFlag != null) {
			var node2 = node.GetComponent<ButtonCellView>();
			if ( node2 != null ) {
				bool[] flag = listQuestClearFlag.ToArray();
				if ( flag.Length > 0 ) {
					node2.ShowQuestClearBadge( flag[dataIndex], dataIndex);
				}
			}
		}
        // A handler is attached only when this cell index is new and the button is not already
        // observed; a click then pushes this node into OnClickNode.
        if( !CompositeDisposables.ContainsKey(cellIndex) && !ObservationButtons.Contains(node._targetButton) )
        {

            CompositeDisposables[cellIndex] = new CompositeDisposable();
            if (node._targetButton != null)
            {
		        node._targetButton.SetOnClickNoTween(null, _ => {
			    OnClickNode.OnNext(node);
				}, false);
				ObservationButtons.Add(node._targetButton);
			}
        }
        return node;
	}
}

using UnityEngine;
using UnityEngine.UI;
using UniRx;
using EnhancedUI.EnhancedScroller;


    /// <summary>
    /// Base for scroller cells. Setting NodeObjInfo hands the data to subclasses through
    /// OnSetObjData and wires the optional click button.
    /// </summary>
    public class EnhancedNode : EnhancedScrollerCellView {

	//ボタンをもたない
	[SerializeField]
	private bool _DontUseTargetButton;

	/// <summary>
	/// The target button.
	/// </summary>
	[SerializeField]
	private Button targetButton;

	/// <summary>
	/// The _target button.
	/// </summary>
	/// <value>The _target button.</value>
	public Button _targetButton {
		get {
			// When this flag is set the result is always null, even if a Button is assigned.
			if (_DontUseTargetButton) {
				return null;
			}
			// Unity's bool check also treats a destroyed Button as missing. The search includes
			// inactive children, and the result is cached in the serialized field.
			if (!targetButton) {
				targetButton = GetComponentInChildren<Button> (true);
			}
			return targetButton;
		}
	}

	[SerializeField]
	public Button[] btnTargets;



	/// <summary>
	/// On set object data.
	/// </summary>
	public Subject<object> OnSetObjData = new Subject<object>();

	/// <summary>
	/// On clic obj button.
	/// </summary>
	public Subject<object> OnClicObjButton;

	/// <summary>
	/// On clic data.
	/// </summary>
	public Subject<object> OnClicData;


	/// <summary>
	/// The _node number.
	/// </summary>
	public int _nodeButtonNum = -1;

	/// <summary>
	/// The _node object info.
	/// </summary>
	public object _nodeObjInfo = null;

	/// <summary>
	/// Gets or sets the node object info.
	/// </summary>
	/// <value>The node object info.</value>
	public object NodeObjInfo{

		get{ 
			return _nodeObjInfo;
		}
		// The value is stored first so handlers reacting to OnSetObjData and to clicks read the
		// new data. A new Subject on every set drops all listeners of the previous data, so
		// callers must subscribe again after each set.
		set{ 
			_nodeObjInfo = value;
			//UI初期化のときは、一度OFF , ONする。
			OnClicObjButton = new Subject<object> ();
			OnSetObjData.OnNext (value);
			SetBtnEvents ();
		}
	}



	/// <summary>
	/// The compositeDisposables.
	/// </summary>
	private CompositeDisposable compositeDisposables;

	/// <summary>
	/// Sets the button events.
	/// </summary>
    private void SetBtnEvents()
    {
        if (_DontUseTargetButton)
        {
            return;
        }
        if (_targetButton == null)
        {
            return;
        }
        // The click handler is registered only once per cell. It reads OnClicObjButton at click
        // time, so it always emits on the newest Subject.
        if (compositeDisposables == null)
        {
            compositeDisposables = new CompositeDisposable();

            _targetButton.SetOnClick(null, _ =>
            {
                // Clicks before any data is set are ignored.
                if (_nodeObjInfo != null)
                {
                    Debug.Log("On btn");
                    OnClicObjButton.OnNext(_nodeObjInfo); // 確定処理
                }
            });
        }
    }
}

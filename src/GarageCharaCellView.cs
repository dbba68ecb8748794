/*
 * Cell view for a character icon in the garage. It reports taps through _charaPushChange and
 * long-press drags through _charaKeyStateChange. Start builds three UniRx streams that share
 * _dragFlag. A long press sets it, DOWNKEEP is reported each frame while it holds, and the first
 * frame without the mouse button clears it with UP. SetData must run first, because every callback
 * reads _tChara.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class GarageCharaCellView : EnhancedScrollerCellView
{
    public enum KeyState
    {
        NONE,
        DOWN,
        DOWNKEEP,
        UP
    }
    /// <summary>
    /// Set by the pointer streams and reported with each _charaKeyStateChange call.
    /// </summary>
    public KeyState _keyState = KeyState.NONE;

    public delegate void TcharaChange(TChara chara);
    /// <summary>
    /// Both delegates are called without a null check, so callers must assign them before any click
    /// or long press.
    /// </summary>
    public TcharaChange _charaPushChange;
    public TcharaChange _charaKeyStateChange;
    [SerializeField]
    private Button _btnCharaIcon;
    public Image _imgCharaIcon;
    private UISysTCharaRoot _tChara;
    private bool _dragFlag = false;
    // 格納するキャラリスト
    private List<TChara> _TCharaList;
    private List<DB.Master.m_character> _MCharaList;

    // ギア
    private TGear _TGear;
    // 元から編成しているキャラ
    private TChara _SelectedTChara;
    private UISysMCharaIcon[] _UISysMCharaIconArr;
    private TweenPos _TweenPos;
    public Vector2 _firstRect = new Vector2(0.0f, 0.0f);

	/// <summary>
	/// Finds the TweenPos lazily, including inactive children, and caches the first one found.
	/// </summary>
	public TweenPos _tweenPos
	{
		get
		{
			if (!_TweenPos)
			{
				_TweenPos = GetComponentInChildren<TweenPos>(true);
			}
			return _TweenPos;
		}
	}

    void Start()
    {
        var updateAsObs = this.UpdateAsObservable().Where(_ => !Input.GetMouseButton(0));
        // A press becomes a long press after 0.2 s. TakeUntil cancels the timer if the mouse
        // button is released sooner, and RepeatUntilDestroy re-arms the stream for the next press.
        _btnCharaIcon.OnPointerDownAsObservable()
        .SelectMany(_ => Observable.Timer(TimeSpan.FromSeconds(0.2)))
        .TakeUntil(updateAsObs)
        .RepeatUntilDestroy(this)
        .Subscribe(_ =>
        {
            Debug.Log("長押し！！");
            _dragFlag = true;
            _keyState = KeyState.DOWN;
            _charaKeyStateChange(_tChara._data);
        })
        .AddTo(this);

        // While a drag is active, every frame reports DOWNKEEP.
        this.UpdateAsObservable()
        .Where(_ => _dragFlag == true)
        .Subscribe(_ => 
        {
            Debug.Log("ドラッグされているよ！！");
            _keyState = KeyState.DOWNKEEP;
            _charaKeyStateChange(_tChara._data);
        })
        .AddTo(this);

        // The first frame with the button up after a long press ends the drag and reports UP. When
        // the update stream completes, the state returns to NONE.
        updateAsObs
        .Where(_ => _dragFlag == true)
        .Subscribe(_ => 
        {
            Debug.Log("長押し終了！！");
            _dragFlag = false;
            _keyState = KeyState.UP;
            _charaKeyStateChange(_tChara._data);
        }, () => _keyState = KeyState.NONE)
        .AddTo(this);
    }

    public void SetData(TChara chara)
    {
        // Caches the child root so the long-press callbacks can report this character's data.
        _tChara = this.GetComponentInChildren<UISysTCharaRoot>();
        _tChara._data = chara;
        _btnCharaIcon.SetOnClick(null, _ => _charaPushChange(chara));
    }

    private UISysMCharaIcon[] _uiSysMCharaIconArr
    {
        get
        {
            if (_UISysMCharaIconArr == null)
            {
                _UISysMCharaIconArr = this.GetComponentsInChildren<UISysMCharaIcon>(true);
            }
            return _UISysMCharaIconArr;
        }
    }

    /// <summary>
    /// Stores the gear and current selection, restarts the icon tween, and hooks every child icon's
    /// click to pass that icon's character to aOnClick. It then redraws the cell.
    /// </summary>
    public void SetChara(
        List<TChara> aTCharaList
        , Action<TChara> aOnClick 
        , TGear aTGear = null
        , TChara aSelectedTChara = null
        )
    {
        _TGear = aTGear;
        _SelectedTChara = aSelectedTChara;

        // アイコン移動演出
        _tweenPos.Run(false);

        // リストをセットして更新する
        _TCharaList = aTCharaList;
        _MCharaList = null;

        for (int i = 0; i < _uiSysMCharaIconArr.Length; i++)
        {
            UISysTCharaRoot uiSysTCharaRoot = _uiSysMCharaIconArr[i]._uiSysRoot.GetComponent<UISysTCharaRoot>();
            // The root is passed as the click argument and cast back, so each icon reports its own
            // root's data.
            _uiSysMCharaIconArr[i].SetOnClickOverride(uiSysTCharaRoot, (object uiSysTCharaRoot2) => {
                aOnClick(((UISysTCharaRoot)uiSysTCharaRoot2)._data);
            });
        }

        // リストビューを更新
        RefreshCellView();
    }
}

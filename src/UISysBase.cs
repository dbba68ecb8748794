/*
 * Binds a data-driven UI widget to its UISysRoot and its button. Awake finds a UISysRoot<T> above
 * the object, adds the widget to the root's _UIList, wires the button to OnClick, and draws at
 * once if the root already holds data. Until data is assigned directly, _data falls back to the
 * root's data, so widgets under one root show the same record. UISysBaseSetActive adds show/hide
 * rules: Check toggles the GameObject by data presence, and InitMode hides it in Awake or Start
 * unless _updatedByRoot is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// 情報を取得して位置付けや名前をつけるためのコンポーネント
/// </summary>
public abstract class UISysBase<T> : UISysData<T> where T : class
{
	/// <summary>
	/// 実行用ボタン
	/// </summary>
	[Button("UpdateUI")]
	public int _UpdateUI;

	private bool _UpdatedByRoot = false;
	public bool _updatedByRoot
	{
		get
		{
			return _UpdatedByRoot;
		}
		set
		{
			_UpdatedByRoot = value;
		}
	}

	UISysRoot<T> _UISysRoot = null;
	public UISysRoot<T> _uiSysRoot
	{
		get
		{
			return _UISysRoot;
		}
		set
		{
			_UISysRoot = value;
		}
	}
	object _OnClickReturnObj = null;

	protected Action<object> _OnClick = null;
	Action<object> _OnClickOverride = null;
	[SerializeField] private bool _ShortTap = false;
	[SerializeField] private bool _IgonreLoading = false;

	/// <summary>
	/// Only the getter is overridden, so assigning still goes through UISysData's setter. The
	/// widget's own data wins; with none set, the root's data is returned, or null when there is no
	/// root.
	/// </summary>
	public override T _data
	{
		get
		{
			if (_Data == null)
			{
				if (_uiSysRoot)
				{
					return _uiSysRoot._data;
				}
				return null;
			}
			return _Data;
		}
	}

	public override bool Check()
	{
		return _data != null;
	}

	public void SetOnClickOverride(object aOnClickReturnObj, Action<object> aOnClickOverride)
	{
		_OnClickReturnObj = aOnClickReturnObj;
		_OnClickOverride = aOnClickOverride;
	}

	protected virtual void Awake()
	{
		_uiSysRoot = gameObject.GetComponentInParent<UISysRoot<T>>();

		if (_uiSysRoot)
		{
			_uiSysRoot._UIList.Add(this);
		}

		if (_button)
		{
			// ボタン押下時 OnClickに登録された関数が実行される
			if (_ShortTap)
			{
				// The lambda calls OnClick, which reads the callbacks at click time, so an
				// _OnClick that UpdateUI sets later still takes effect.
				_button.SetOnClickShortTimer(null, _ => OnClick(), false, _IgonreLoading);
			}
			else
			{
				_button.SetOnClick(null, _ => OnClick(), false, _IgonreLoading);
			}
		}

		if (_uiSysRoot && _uiSysRoot._data != null)
		{
			UpdateUI();
		}
	}

	private void OnClick()
	{
		// An override set by SetOnClickOverride wins over _OnClick. Both receive
		// _OnClickReturnObj, and with neither set a click does nothing.
		if (_OnClickOverride != null)
		{
			_OnClickOverride(_OnClickReturnObj);
		}
		else if (_OnClick != null)
		{
			_OnClick(_OnClickReturnObj);
		}
	}
}

/// <summary>
/// 常にSetActiveを制御する基底クラス
/// </summary>
public abstract class UISysBaseSetActive<T> : UISysBase<T> where T : class
{
	[FormerlySerializedAs("_Reverse")]
	public bool _ReverseSetActive;

	public enum InitMode
	{
		awake,
		start
	}
	public InitMode _InitMode;

	protected UIScaleTween _UIScaleTween = null;
	public bool _Tween = false;

	protected override void Awake()
	{
		if (_Tween)
		{
			if (!_UIScaleTween)
			{
				_UIScaleTween = this.gameObject.GetOrAddComponent<UIScaleTween>();
			}
			_UIScaleTween._OnEnable = true;
			_OnUpdate = () =>
			{
				_UIScaleTween.ToScaleOriginal();
			};
		}
		base.Awake();

		switch (_InitMode)
		{
			case InitMode.awake:
				{
					if (!_updatedByRoot)
					{
						gameObject.SetActive(false);
					}
				}
				break;
		}
	}

	private void Start()
	{
		switch (_InitMode)
		{
			case InitMode.start:
				{
					if (!_updatedByRoot)
					{
						gameObject.SetActive(false);
					}
				}
				break;
		}
	}

	public override bool Check()
	{
		if (_ReverseSetActive)
		{
			// Check still returns whether data exists. With _ReverseSetActive the object is shown
			// when data is missing, but UpdateUI does not run.
			gameObject.SetActive(_data == null);
		}
		else
		{
			gameObject.SetActive(_data != null);
		}

		return base.Check();
	}
}

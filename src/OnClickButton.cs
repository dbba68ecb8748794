/*
 * Handles pointer input for a UI Button and runs its registered click or long-press callbacks, but
 * only after checking that the button is usable and that no global block is active. InitClick and
 * InitLongClick fill two callback lists and set options that both lists share. A click runs its
 * callbacks in order, removes one-shot entries and then starts a static block timer, which makes
 * every OnClickButton ignore clicks until the timer runs down. Pressing starts a long-press
 * countdown that pointer-up cancels; if the long press fires, the next click is swallowed. When
 * tweening is on, hover shrinks the object by 5% and exit restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボタン。基本はコレを使用してください。
/// </summary>
public class OnClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	/// <summary>
	/// Set by InitClick and InitLongClick. When true, fade and mini loading blocks are skipped, but
	/// the block timer and active tweens still stop input.
	/// </summary>
	public bool _IgnoreBlock;

	private UnityEngine.UI.Button _Button;
	private SoundMan.SeType _Sound;
	private bool _Tween;
	private float _Timer;
	private bool _Once;
	private bool _LongClickFired;
	/// <summary>
	/// Static countdown shared by all instances; every press resets it to 0.5 seconds.
	/// </summary>
	private static float gLongClikTimer;
	private static int _BtnExecId;
	private System.Collections.IEnumerator _CoroutineTimer;
	/// <summary>
	/// The scale captured on the first hover; Vector3.zero means no scale has been captured yet.
	/// </summary>
	private Vector3 _LScale;
	private System.Collections.IEnumerator _CoroutineScale;

	/// <summary>
	/// One registered callback and its argument. Entries with _Once are removed after a run, and an
	/// entry with _Cancel stops the callbacks that come after it in the list.
	/// </summary>
	class ButtonInfo
	{
		public System.Action<System.Object> _OnClick;
		public System.Object _Obj;
		public bool _Once;
		public bool _Cancel;


		public ButtonInfo(System.Action<System.Object> aOnClick, System.Object aObj, bool aOnce, bool aCancel)
		{
			_OnClick = aOnClick;
			_Obj = aObj;
			_Once = aOnce;
			_Cancel = aCancel;
		}

		public void Dispose()
		{
			_OnClick = null;
			_Obj = null;
		}
	}

	private List<ButtonInfo> _OnClick = new List<ButtonInfo>();
	private List<ButtonInfo> _OnLongClick = new List<ButtonInfo>();

	/// <summary>
	/// Seconds during which every OnClickButton ignores input; any nonzero value blocks.
	/// </summary>
	private static float _gBlockTimer;
	private static float GBlockTimer
	{
		get { return _gBlockTimer; }
		set { _gBlockTimer = value; }
	}


	/// <summary>
	/// Stores sound, tween, once, block and timer settings in fields that InitLongClick also
	/// writes, so the later of the two calls wins. The click list is cleared first unless aAdd is
	/// true.
	/// </summary>
	public void InitClick(UnityEngine.UI.Button aButton, System.Action<System.Object> aOnClickObj, System.Object aObj, bool aTween, SoundMan.SeType aSound, bool aOnce = false, bool aAdd = false, bool aCancel = false, float aTimer = 0.3f, bool aIgnoreBlock = false)
	{
		_Button = aButton;

		// Makes the button image a raycast target so pointer events can hit it.
		if (_Button.image != null)
		{
			_Button.image.raycastTarget = true;
		}

		_Sound = aSound;
		_Tween = aTween;
		_Once = aOnce;
		_IgnoreBlock = aIgnoreBlock;
		_Timer = aTimer;

		if (!aAdd)
		{
			_OnClick.Clear();
		}

		_OnClick.Add(new ButtonInfo(aOnClickObj, aObj, aOnce, aCancel));
	}

	/// <summary>
	/// 長押し用ボタンクリック登録
	/// </summary>
	/// <param name="aButton"></param>
	/// <param name="aOnClickObj"></param>
	/// <param name="aObj"></param>
	/// <param name="aTween"></param>
	/// <param name="aSound"></param>
	/// <param name="aOnce"></param>
	/// <param name="aAdd"></param>
	/// <param name="aCancel"></param>
	/// <param name="aTimer"></param>
	public void InitLongClick(UnityEngine.UI.Button aButton, System.Action<System.Object> aOnClickObj, System.Object aObj, bool aTween, SoundMan.SeType aSound, bool aOnce = false, bool aAdd = false, bool aCancel = false, float aTimer = 0.3f, bool aIgnoreBlock = false)
	{
		_Button = aButton;

		_Sound = aSound;
		_Tween = aTween;
		_Once = aOnce;
		_IgnoreBlock = aIgnoreBlock;
		_Timer = aTimer;

		if (!aAdd)
		{
			_OnLongClick.Clear();
		}

		_OnLongClick.Add(new ButtonInfo(aOnClickObj, aObj, aOnce, aCancel));
	}


	/// <summary>
	/// Returns true when input must be ignored: the button is disabled, inactive or not
	/// interactable; the block timer is running; a tween is active; or, unless _IgnoreBlock is set,
	/// a blocking fade or mini loading is in progress.
	/// </summary>
	private bool IgnoreChek()
	{
		if (!_Button.enabled)
		{
			Debug.Log("button ignore by !enabled");
			return true;
		}
		if (!_Button.gameObject.activeInHierarchy)
		{
			Debug.Log("button ignore by !enabled");
			return true;
		}
		if (!_Button.interactable)
		{
			Debug.Log("button ignore by !interactable");
			return true;
		}
		if (GBlockTimer != 0.0f)
		{
			Debug.Log("button ignore by block timer:" + GBlockTimer);
			return true;
		}
		if (TweenBase.gIsTweenActive)
		{
			Debug.Log("button ignore by tween active");
			return true;
		}
		if (!_IgnoreBlock && SingletonBehaviour<FadeMan>.i._fade != 0.0f && SingletonBehaviour<FadeMan>.i._BlockBtn)
		{
			Debug.Log("button ignore by fade");
			return true;
		}

		if (MiniLoading.i && !(_IgnoreBlock) && MiniLoading.i._BlockBtn)
		{
			Debug.Log("button ignore by loading");
			return true;
		}

		return false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// A long press that already ran its callbacks consumes the click raised on release.
		if (_LongClickFired)
		{
			_LongClickFired = false;
			return;
		}

		if (IgnoreChek())
		{
			return;
		}

		if (SingletonBehaviour<SoundMan>.i != null && _Sound != SoundMan.SeType.None)
		{
			SingletonBehaviour<SoundMan>.i.PlaySe(_Sound, false);
		}

		// Example: with callbacks A, B (with _Cancel) and C, only A and B run.
		for (int i = 0; i < _OnClick.Count; i++)
		{
			_OnClick[i]._OnClick(_OnClick[i]._Obj);

			if (_OnClick[i]._Cancel)
			{
				break;
			}
		}

		// Removes every _Once entry, including entries that did not run because of a cancel.
		for (; ; )
		{
			var lIm = _OnClick.Find(a => a._Once);

			if (lIm == null)
			{
				break;
			}

			_OnClick.Remove(lIm);
		}

		// Starts the global block. With the default 0.3, the timer is reduced by frame time and
		// clamped at 0, so all buttons ignore clicks for about 0.3 seconds.
		GBlockTimer = _Timer;

		CoroutineMngr.DoUntilReturnTrue
			(
				() =>
				{
					GBlockTimer -= Time.deltaTime;

					if (GBlockTimer < 0.0f)
					{
						GBlockTimer = 0.0f;
					}

					return GBlockTimer == 0.0f;
				},
				null
			);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// The countdown reaches 0 after about 0.5 seconds of holding, unless OnPointerUp stops the
		// coroutine first.
		gLongClikTimer = 0.5f;
		_LongClickFired = false;

		_CoroutineTimer = this.DoUntilReturnTrue
			(
				() =>
				{
					gLongClikTimer -= Time.deltaTime;

					if (gLongClikTimer < 0.0f)
					{
						gLongClikTimer = 0.0f;
					}

					return gLongClikTimer == 0.0f;
				},
				() =>
				{
					// Checked again when the long press fires, so a block that began during the
					// press cancels it.
					if (IgnoreChek())
					{
						return;
					}

					// The click is only marked as consumed when long-press callbacks exist;
					// otherwise releasing still gives a normal click.
					if (_OnLongClick.Count > 0)
					{
						_LongClickFired = true;
					}

					for (int i = 0; i < _OnLongClick.Count; i++)
					{
						_OnLongClick[i]._OnClick(_OnLongClick[i]._Obj);

						if (_OnLongClick[i]._Cancel)
						{
							break;
						}
					}


					for (; ; )
					{
						var lIm = _OnLongClick.Find(a => a._Once);

						if (lIm == null)
						{
							break;
						}

						_OnLongClick.Remove(lIm);
					}
				}
			);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (_Tween)
		{
			if (_LScale == Vector3.zero)
			{
				_LScale = transform.localScale;
			}

			// The target is 95% of the captured scale. The step per frame is fixed here: deltaTime
			// × scale magnitude ÷ targetFrameRate × 45. Example: deltaTime 1/60, magnitude 1.732
			// and targetFrameRate 60 give about 0.0217 per frame.
			var lTage = _LScale.Multiply(0.95f);
			var lSpd = Time.deltaTime * _LScale.magnitude / Application.targetFrameRate * 45.0f;

			// Stops any running scale tween so that enter and exit never move the scale at the
			// same time.
			if (_CoroutineScale != null)
			{
				this.StopCoroutine(_CoroutineScale);
			}

			_CoroutineScale = this.DoUntilReturnTrue
				(
					() =>
					{
						this.transform.SetLocalScale(Vector3.MoveTowards(transform.localScale, lTage, lSpd));

						if (transform.localScale == lTage)
						{
							return true;
						}

						return false;
					},
					() =>
					{
						_CoroutineScale = null;
					}
				);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (_Tween)
		{
			var lTage = _LScale;
			// Returns to the captured scale, using a step factor of 60 instead of 45.
			var lSpd = Time.deltaTime * _LScale.magnitude / Application.targetFrameRate * 60.0f;

			if (_CoroutineScale != null)
			{
				this.StopCoroutine(_CoroutineScale);
			}

			_CoroutineScale = this.DoUntilReturnTrue
				(
					() =>
					{
						this.transform.SetLocalScale(Vector3.MoveTowards(transform.localScale, lTage, lSpd));

						if (transform.localScale == _LScale)
						{
							return true;
						}

						return false;
					},
					() =>
					{
						_CoroutineScale = null;
					}
				);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Releasing before the countdown ends cancels the long press.
		if (_CoroutineTimer != null)
		{
			this.StopCoroutine(_CoroutineTimer);
			_CoroutineTimer = null;
		}
	}

	public void ReverseOnClickList()
	{
		_OnClick.Reverse();
	}

	public void ClearOnClickList()
	{
		_OnClick.Clear();
	}

	#region <static করো っめん>

	/// <summary>
	/// Static checks for callers outside an instance. Each returns true and logs when the mini
	/// loading screen or the fade is blocking buttons. Unlike IgnoreChek, CheckFadeBlock looks only
	/// at _BlockBtn and not at the fade value.
	/// </summary>
	public static bool CheckMiniLoadingBlock()
	{
		if (MiniLoading.i && MiniLoading.i._BlockBtn)
		{
			Debug.Log("button ignore by loading");
			return true;
		}

		return false;
	}

	public static bool CheckFadeBlock()
	{
		if (SingletonBehaviour<FadeMan>.i._BlockBtn)
		{
			Debug.Log("button ignore by fade");
			return true;
		}

		return false;
	}

	public static bool CheckMiniLoadingAndFadeBlock()
	{
		// Mini loading is checked first, so when both block, only its log line appears.
		if (CheckMiniLoadingBlock()) 
		{ 
			return true; 
		}

		if (CheckFadeBlock()) 
		{
			return true; 
		}


		return false;
	}
	#endregion
}

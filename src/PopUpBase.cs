/*
 * Base component for popup windows. Open waits until PopUpMan's last popup is neither opening nor
 * closing. It then fades in this popup's backdrop, scales up the window and fades out the backdrop
 * of the entry below it in PopUpMan's list. A full-size popup skips these tweens and hides the
 * loaded scene and the earlier popups instead. Close can be routed through _OnClose; it then
 * reverses these effects, removes the popup from the list and destroys it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PopUpBase : MonoBehaviour
{
	public enum Stat
	{
		none = -1,
		opening,
		opend,
		closing,
	}

	/// <summary>
	/// Current phase. It stays none until the popup opens and becomes opend once the open work
	/// completes.
	/// </summary>
	public Stat _Stat = Stat.none;

	public enum PopupSize
	{
		unknown,

		small,
		medium,
		full,
	}

	public enum PopUpButtonType
	{
		None,
		Yes,
		No,

		Close,
		Closed,
		Back,
		FullBack,

		YesOne,

	}

	public class PopUpButton
	{
		public UnityEngine.UI.Button _button;
		public System.Action _onClick;
		public PopUpButtonType _buttonType = PopUpButtonType.No;
		public PopUpButton(UnityEngine.UI.Button button, PopUpButtonType buttonType, System.Action onClick)
		{
			this._button = button;
			this._buttonType = buttonType;
			this._onClick = onClick;
		}
	}

	private float _Duration = 0.25f;

	[SerializeField]
	public RectTransform Window;

	[SerializeField]
	public Image BG;

	public Canvas _Canvas;

	public UniRx.Subject<bool> OnOpenEndEffect = new UniRx.Subject<bool>();

	/// <summary>
	/// _Job counts the open tweens started and _Done counts those finished; the open completion
	/// runs when the two are equal.
	/// </summary>
	private int _Job;
	private int _Done;

	public PopupSize _PopupSize;

	public List<PopUpButton> _addButtonList = new List<PopUpButton>();

	public Action<PopUpBase> _OnOpen;
	public Action<PopUpBase> _OnOpenDone;
	public Action _OnCloseDone;
	/// <summary>
	/// When set, Close passes it a continuation that runs CloseSub, so the handler decides when the
	/// close proceeds.
	/// </summary>
	public Action<Action> _OnClose;

	public void Open()
	{
		// While PopUpMan's maintenance flag is set, the popup does not open.
		if (SingletonBehaviour<PopUpMan>.i.getMaintenancepopUpFlag())
      	{
            return;
        }

		MonoBehaviourExtension.WaitUntil(SingletonBehaviour<PopUpMan>.i, 
			() =>
			{
				var result = SingletonBehaviour<PopUpMan>.i._lastPopupStat == PopUpBase.Stat.closing ||
							SingletonBehaviour<PopUpMan>.i._lastPopupStat == PopUpBase.Stat.opening;

				return result == false;
			},
		() =>
		{
			// Opening is deferred to the end of the frame; after that, every child canvas is
			// enabled.
			this.WaitForEndOfFrame(() =>
			{
				var popup = OpenInternal();

				var canvases = popup.GetComponentsInChildren<Canvas>();
				foreach (var canvas in canvases)
				{
					canvas.enabled = true;
				}

				if(this._OnOpen != null)
				{
					this._OnOpen(popup);
					// Cleared after use, so the callback fires at most once per assignment.
					this._OnOpen = null;
				}
			});
		});
			
	}


	PopUpBase OpenInternal()
	{	
		this._Stat = Stat.opening;

		this._Job = 0;
		this._Done = 0;

		var popList = SingletonBehaviour<PopUpMan>.i._popUpList;

		// Full-size popups start no tweens, so _Job stays 0 and the completion below runs as soon
		// as it is checked.
		if (_PopupSize != PopupSize.full)
		{
			// Hands over the backdrop: the popup below drops from 0.75 alpha to 0 while this popup
			// rises to 0.75 over the same duration.
			if (popList.Count >= 2 && popList[popList.Count - 2].BG)
			{
				popList[popList.Count - 2].BG.SetAlpha(0.75f);
				popList[popList.Count - 2].BG.DOFade(0.0f, this._Duration);
			}

			if (this.BG)
			{
				_Job += 1;

				BG.SetAlpha(0.0f);
				BG.DOFade(0.75f, this._Duration).OnComplete
				(
					() =>
					{
						this._Done += 1;
					}
				);
			}

			this._Job += 1;

			this.Window.transform.localScale = Vector3.zero;
			this.Window.DOScale(1.0f, this._Duration).OnComplete
			(
				() =>
				{
					this._Done += 1;
					this._Stat = Stat.opend;
				}
			);
		}

		this.WaitUntil
		(
			() => 
			{
				return _Job == _Done;
			},
			()	=>
			{
				if (this._PopupSize == PopupSize.full && SingletonBehaviour<SceneMan>.i._curLoadedScene)
				{
					SingletonBehaviour<SceneMan>.i._curLoadedScene.gameObject.SetActive(false);
				}

				if (this._PopupSize == PopupSize.full)
				{
					int lCount = popList.Count;

					// Hides every entry in the list except the last one.
					for (int i = 0; i < lCount - 1; i++)
					{
						popList[i].gameObject.SetActive(false);
					}
				}

				this.OnOpenEndEffect.OnNext(true);

				// Enables the buttons that subclasses registered, once the open effect has
				// finished.
				foreach (var lIm in this._addButtonList)
				{
					lIm._button.enabled = true;
				}

				if(this._OnOpenDone != null)
				{
					this._OnOpenDone(this);
					this._OnOpenDone = null;
				}

                // A global one-shot callback, consumed by the first popup that finishes opening.
                if (PopUpMan.gOnOpenDoneOnce != null)
                {
                    PopUpMan.gOnOpenDoneOnce();
                    PopUpMan.gOnOpenDoneOnce = null;
                }

				this._Stat = Stat.opend;
			}
		);

		return this;
	}

	public void CloseSub(float aTime)
	{
		this._Stat = Stat.closing;

		var popList = SingletonBehaviour<PopUpMan>.i._popUpList;

		if (_PopupSize == PopupSize.full)
		{
			// Full-size popups close without animation.
			aTime = 0.0f;
		}


		if (_PopupSize == PopupSize.full && SingletonBehaviour<SceneMan>.i._curLoadedScene)
		{
			SingletonBehaviour<SceneMan>.i._curLoadedScene.gameObject.SetActive(true);
		}

		int lCount = popList.Count;

		if (lCount >= 2)
		{
			if (_PopupSize == PopupSize.full)
			{
				for (int i = 0; i < lCount - 1; i++)
				{
					// Of the entries below, only the one at index lCount - 2 is shown. Example:
					// with 4 entries, indices 0 and 1 stay hidden and index 2 is shown.
					bool lAct = lCount <= 2 ? true : i == lCount - 2;

					popList[i].gameObject.SetActive(lAct);
				}
			}

			// The popup below gets its backdrop back, fading up to 0.75.
			if (popList[popList.Count - 2].BG)
			{
				popList[popList.Count - 2].BG.SetAlpha(0.0f);
				popList[popList.Count - 2].BG.DOFade(0.75f, aTime).OnComplete
				(
					() =>
					{
					}
				);
			}
		}

		if (this.BG)
		{
			BG.SetAlpha(0.75f);
			BG.DOFade(0.0f, aTime).OnComplete
			(
				() =>
				{
				}
			);
		}

		// All the teardown happens in this tween's completion, so it runs after aTime.
		this.Window.DOScale(0.0f, aTime).OnComplete
			(
				() =>
				{
					if (popList.Count > 0)
					{
						popList.Remove(this);

						if (popList.Count == 0)
						{
							// The popup camera is turned off when no popups remain.
							SingletonBehaviour<CameraMan>.i._PopupCam.gameObject.SetActive(false);
						}
					}

	                if (this._OnCloseDone != null)
	                {
	                    this._OnCloseDone();
	                }

	                // Sends one last value on OnOpenEndEffect, then completes it, which ends its
	                // subscriptions.
	                this.OnOpenEndEffect.OnNext(true);
	                this.OnOpenEndEffect.OnCompleted();

					// The object is destroyed immediately, before gOnCloseDoneOnce runs.
					DestroyImmediate(this.gameObject);
                    if (PopUpMan.gOnCloseDoneOnce != null)
                    {
                        PopUpMan.gOnCloseDoneOnce();
                        PopUpMan.gOnCloseDoneOnce = null;
                    }
				}
			);
	}

	public PopUpBase Close(float aTime = 0.2f)
	{
		if(this._OnClose != null)
		{

			this._OnClose(()=>{
				CloseSub(aTime);
			});

		}else
		{
			CloseSub(aTime);
		}

		return this;
	}

	public PopUpBase DestroyClose()
	{
		// Destroys the popup without animation and without changing PopUpMan's list, the loaded
		// scene or the popup camera.
		GameObject.Destroy(this.gameObject);
		return this;
	}
}

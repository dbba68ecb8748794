/*
 * Puts a tutorial highlight on the UI element it is attached to, with a finger pointer and a
 * speech bubble configured in the inspector or through Set. MaskOn has two routes. Without overlay
 * it hands everything to the shared TutorialButtonMask. With overlay it builds the bubble and
 * finger itself and wires a one-shot click that tears them down and runs the stored callback. Off
 * undoes whichever route was taken. While the GearFactory scene runs the garage tutorial, Awake
 * also resizes one specific button every frame.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

public class TutorialButtonMaskSwitch : MonoBehaviour
{
	public GearCellView gear_cell_view_;

	[SerializeField]
	public TutorialFinger.Direction fingerPos;

	[SerializeField]
	public TutorialFinger.Direction fukidashiPos;

	[SerializeField]
	public Vector2 m_fingerPosOffset = new Vector2(0f, 0f);

	[SerializeField]
	[TextArea(5, 10)]
	public string fukidashiText = string.Empty;

	[SerializeField]
	public bool m_isOverlay;

	[SerializeField]
	public bool m_isNextButton;

	[SerializeField]
	public bool m_isButtonInactive;

	[SerializeField]
	public bool m_isBlackPanel = true;

	private Action m_callback;

	private TutorialFukidashi m_fukidashi;

	private TutorialFinger m_finger;

	[NonSerialized]
	private CompositeDisposable disposables = new CompositeDisposable();

	public RectTransform rect_transform_;

	public GameObject gear_factory_object_;

	[Button("On")]
	public int on;

	[Button("Off")]
	public int off;

	public void Awake()
	{
		this.rect_transform_ = base.gameObject.GetComponent<RectTransform>();
		// The filter is checked on every Update, so ChangeTransform runs once per frame for as
		// long as the scene and the tutorial type both match.
		this.UpdateAsObservable().Where<UniRx.Unit>(delegate(UniRx.Unit _)
		{
			return SceneManager.GetActiveScene().name == "GearFactory" && TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage;
		}).Subscribe(delegate(UniRx.Unit _)
		{
			this.ChangeTransform();
		});
	}

	public void ChangeTransform()
	{
		// Only acts on the object named NewButtonFix120x88, and only while the GearCellView
		// tutorial flag is set.
		if (GearCellView.tutorialflag && !(base.gameObject.name != "NewButtonFix120x88"))
		{
			this.rect_transform_.sizeDelta = new Vector2(257f, 97f);
			this.rect_transform_.localPosition = new Vector3(340f, 210f, 0f);

			// The child is reached by fixed index positions, so SelectGearUI(Clone) must exist
			// with at least that depth of children.
			GameObject raw = GameObject.Find("SelectGearUI(Clone)").transform
		  .GetChild(0)
		  .GetChild(1)
		  .GetChild(5)
		  .GetChild(0)
		  .gameObject;
			raw.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		this.m_callback = null;
		this.m_finger = null;
	}

	public void On()
	{
		this.MaskOn(delegate
		{
			Debug.Log("マスク終了");
		});
	}

	public void MaskOn(Action callback, bool clearMask = true)
	{
		this.m_callback = callback;
		// The button is disabled before any masking. On the overlay route it is turned back on
		// only when the bubble animation finishes, or at once when no bubble is shown.
		Button component = base.GetComponent<Button>();
		if (component != null)
		{
			component.enabled = false;
		}
		if (!this.m_isOverlay)
		{
			if (component != null)
			{
				// The black panel flag is passed inverted.
				component.TutorialMask_On(fingerPos, fukidashiPos,
					m_fingerPosOffset, fukidashiText, callback, clearMask,
					m_isButtonInactive, !m_isBlackPanel);
			}
			else
			{
				// Used for elements without a Button; if there is no RectTransform either, nothing
				// is masked.
				RectTransform rect = base.GetComponent<RectTransform>();
				if (rect != null)
				{
					TutorialButtonMask.Mask_On(rect, fingerPos, fukidashiPos,
						m_fingerPosOffset, fukidashiText, callback, clearMask,
						m_isButtonInactive, !m_isBlackPanel);
				}
			}
		}
		else
		{
			if (this.fukidashiPos != TutorialFinger.Direction.None)
			{
				this.m_fukidashi = TutorialFukidashi.ShowFukidashi();
				this.m_fukidashi.m_nextButton.enabled = false;
				this.m_fukidashi.SetFukidashi(this.fukidashiPos, this.fukidashiText, false, true, delegate
				{
					if (component != null)
					{
						component.enabled = true;
					}
					this.m_fukidashi.m_nextButton.enabled = true;
				});
				if (this.m_isNextButton)
				{
					this.disposables = new CompositeDisposable();
					this.m_fukidashi.m_nextButton.SetOnClickOnce(null, delegate (object _)
					{
						if (this.m_fukidashi == null)
						{
							return;
						}
						if (this.m_fukidashi)
						{
							this.m_fukidashi.DestroyFukidashi();
							// The shared next button ends the step: the bubble is destroyed, then
							// the callback runs.
							this.disposables.Dispose();
							if (this.m_callback != null)
							{
								callback();
							}
						}
					}, false);
					this.m_fukidashi.m_nextButton.gameObject.SetActive(true);
				}
				else if (component != null)
				{
					this.disposables = new CompositeDisposable();
					// With no next button, clicking the highlighted button itself ends the step in
					// the same way.
					component.SetOnClickOnce(null, delegate (object _)
					{
						if (this.m_fukidashi == null)
						{
							return;
						}
						if (this.m_fukidashi)
						{
							this.m_fukidashi.DestroyFukidashi();
							if (this.m_callback != null)
							{
								callback();
							}
							this.disposables.Dispose();
						}
					}, true);
				}
			}
			if (this.fukidashiPos == TutorialFinger.Direction.None && component != null)
			{
				component.enabled = true;
			}
			// The finger is only shown together with a bubble because it is parented to
			// m_fukidashi.
			if (this.fingerPos != TutorialFinger.Direction.None && this.fukidashiPos != TutorialFinger.Direction.None)
			{
				this.m_finger = TutorialFinger.ShowFinger(this.m_fukidashi.transform, this.fingerPos, this.m_fingerPosOffset);
				// This replaces the anchored position that ShowFinger computed from the direction
				// with the raw offset.
				this.m_finger.m_fingerRect.anchoredPosition = this.m_fingerPosOffset;
				this.m_finger.transform.ResetLocalScale();
			}
		}
	}

	public void Off()
	{
		if (!this.m_isOverlay)
		{
			TutorialButtonMask.Mask_Off();
		}
		// Unity's overloaded null check treats a bubble that was already destroyed as null, so the
		// callback is not run a second time here.
		if (this.m_fukidashi != null)
		{
			this.m_fukidashi.DestroyFukidashi();
			if (this.m_callback != null)
			{
				this.m_callback();
			}
		}
	}

	/// <summary>
	/// Chainable setter; the offset and the overlay, next-button and black-panel flags are left
	/// unchanged.
	/// </summary>
	public TutorialButtonMaskSwitch Set(TutorialFinger.Direction finger, TutorialFinger.Direction fukidasi, bool isButtonInactive, string msg)
	{
		this.m_isButtonInactive = isButtonInactive;
		this.fingerPos = finger;
		this.fukidashiPos = fukidasi;
		this.fukidashiText = msg;
		return this;
	}
}

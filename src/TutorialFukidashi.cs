/*
 * Shows a tutorial speech bubble with a character image. The bubble is created from a Resources
 * prefab and filled by SetFukidashi, which picks the optional next button, the arrow and the
 * position. A coroutine then slides the character in and scales the bubble up. Only when that
 * animation ends are the shared mask's button, the next button and the caller's callback enabled
 * or run.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFukidashi : MonoBehaviour
{
	[SerializeField]
	public Vector2 m_upPos;

	[SerializeField]
	public Vector2 m_downPos;

	[SerializeField]
	public int m_charaMoveValue;

	[SerializeField]
	public Image m_fukidashiImage;

	[SerializeField]
	public Image m_charaImage;

	[SerializeField]
	public Button m_nextButton;

	[SerializeField]
	public Text m_fukidashiText;

	[SerializeField]
	public Instantiater _arrowImage;

	private bool m_isNextButton;

	private void OnDestroy()
	{
		if (this.m_fukidashiImage)
		{
			this.m_fukidashiImage.sprite = null;
			this.m_fukidashiImage = null;
		}
		if (this.m_charaImage)
		{
			this.m_charaImage.sprite = null;
			this.m_charaImage = null;
		}
		this.m_nextButton = null;
		this.m_fukidashiText = null;
		this._arrowImage = null;
	}

	public static TutorialFukidashi ShowFukidashi()
	{
		string path = "tutorial/TutorialFukidashi";
		// Instantiated with no parent, at the scene root.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
		return gameObject.GetComponent<TutorialFukidashi>();
	}

	public void SetFukidashi(TutorialFinger.Direction direction, string text, bool isNextButton, bool isArrow = false, Action callback = null)
	{
		this.m_fukidashiText.text = text;
		this.m_isNextButton = isNextButton;
		_arrowImage.gameObject.SetActive(isArrow);
		Debug.Log("SetFukidashi:" + m_isNextButton);
		if (isNextButton)
		{
			// When the bubble owns the next button, its click removes the shared tutorial mask.
			// The button stays disabled until the entrance animation completes.
			this.m_nextButton.SetOnClick(null, delegate (object _)
			{
				TutorialButtonMask.Mask_Off();
			}, false, false);
			this.m_nextButton.enabled = false;
		}
		else
		{
			this.m_nextButton.gameObject.SetActive(false);
			Debug.Log("m_isNextButton:" + m_isNextButton);
		}
		// Only Up and Down animate, so only they ever run the callback. None just hides the
		// bubble, while Left and Right log an error and hide it.
		switch (direction)
		{
			case TutorialFinger.Direction.None:
				{
					base.gameObject.SetActive(false);
					break;
				}
			case TutorialFinger.Direction.Up:
				{
					base.gameObject.SetActive(true);
					base.StartCoroutine(this.SetFukidashiPos(this.m_upPos, callback));
					break;
				}
			case TutorialFinger.Direction.Down:
				{
					base.gameObject.SetActive(true);
					base.StartCoroutine(this.SetFukidashiPos(this.m_downPos, callback));
					break;
				}

			case TutorialFinger.Direction.Left:
			case TutorialFinger.Direction.Right:
				{
					this.Error();
					break;
				}
		}
	}

	private IEnumerator SetFukidashiPos(Vector2 pos, Action callback = null)
	{
		RectTransform rect = this.m_charaImage.GetComponent<RectTransform>();
		rect.anchoredPosition = pos;
		Vector2 firstCharaPos = pos;
		// The bubble's prefab scale is kept so it can grow back to it from zero.
		Vector3 firstFukidashiSize = this.m_fukidashiImage.transform.localScale;
		this.m_fukidashiImage.transform.localScale = Vector3.zero;
		// For example, with m_upPos (0,100) and a move value of 50, the character starts at
		// (-50,100). It waits 0.3 s, slides back over 0.3 s, then the bubble scales up over 0.3 s,
		// about 0.9 s in all.
		rect.anchoredPosition = new Vector2(firstCharaPos.x - (float)this.m_charaMoveValue, firstCharaPos.y);
		yield return new WaitForSeconds(0.3f);
		rect.DOAnchorPos(firstCharaPos, 0.3f, false).SetEase(Ease.OutBack).OnComplete(delegate
		{
			this.m_fukidashiImage.transform.DOScale(firstFukidashiSize, 0.3f).SetEase(Ease.OutBack).OnComplete(delegate
			{
				// Re-enables the button that the shared mask disabled while highlighting.
				if (AutoInstanceSingleton<TutorialButtonMask>.i._Button != null)
				{
					AutoInstanceSingleton<TutorialButtonMask>.i._Button.enabled = true;
				}
				if (this.m_isNextButton)
				{
					Debug.Log("SetFukidashiPos:" + m_isNextButton);
					this.m_nextButton.enabled = true;
				}
				if (callback != null)
				{
					callback();
				}
			});
		});
		yield return null;
	}

	private void Error()
	{
		Debug.LogError("許されざる位置");
		base.gameObject.SetActive(false);
	}

	public void DestroyFukidashi()
	{
		// Destroy takes effect at the end of the frame, unlike the finger's DestroyImmediate.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}

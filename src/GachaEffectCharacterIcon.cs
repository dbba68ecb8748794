/*
 * Flips a set of character icon buttons one by one and wires their taps to the character detail
 * popup. Awake collects every child Button and its RectTransform. Start hides the object until a
 * Reverse call shows it and starts a coroutine. The list version needs one entry per button. It
 * sets each icon image and rotates it, and it pauses on new characters until their detail popup
 * has been closed. Taps only open details once the whole sequence has finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;

public class GachaEffectCharacterIcon : MonoBehaviour {
	[SerializeField] float m_duration = 0.3f;
	[SerializeField] float m_reverseInterval = 0.5f;
	/// <summary>
	/// Applied with SetRelative, so each flip adds -180 degrees on Y to the current rotation.
	/// </summary>
	Vector3 m_endValue = new Vector3(0,-180,0);
	[SerializeField] RotateMode m_rotateMode;
	[SerializeField] GachaEffectCharacterDetail m_characterDetail;
	Button[] m_iconButton;
	RectTransform[] m_iconRect; 
	public bool m_isRainbow;
	bool m_isOpen;
	bool m_canReverse = true;
	bool m_canCharaIconTap = false;
 [Button("Reverse")] public int reverse;

	void Awake()
	{
		m_iconButton = GetComponentsInChildren<Button>();
		m_iconRect = new RectTransform[m_iconButton.Length];
		for (int i = 0; i < m_iconButton.Length; i++)
		{
			m_iconRect[i] = m_iconButton[i].gameObject.GetComponent<RectTransform>();
		}
	}
	// Use this for initialization
	void Start () {
		Initialize();
	}

    public void Initialize()
    {
		gameObject.SetActive(false);
	}

	public void Reverse()
	{
        gameObject.SetActive(true);
        StartCoroutine(ReverseCoroutine());
	}

    public void Reverse(List<GameApi.ViewChara> viewList)
    {
        gameObject.SetActive(true);
        StartCoroutine(ReverseCoroutine(viewList));
    }
	IEnumerator ReverseCoroutine()
	{
		for (int i = 0; i < m_iconButton.Length; i++)
		{
			var rect = m_iconRect[i];
			rect.DORotate(m_endValue, m_duration, m_rotateMode).SetRelative();
			// Every icon opens the detail popup for character id 1.
			m_iconButton[i].SetOnClick(null, _ =>
			{
				Debug.Log("タップ");
				m_characterDetail.Open();
			}, false, false);
			yield return new WaitForSeconds(m_reverseInterval);
		}
		yield return null;
	}
    IEnumerator ReverseCoroutine(List<GameApi.ViewChara> viewList)
    {

        // Buttons and entries are paired by index, so the counts must match exactly or nothing is
        // flipped.
        if (m_iconButton.Length != viewList.Count)
        {
            Debug.LogError("m_iconButton.Length:" + m_iconButton.Length + " charaIdList.Count:" + viewList.Count);
            Debug.LogError("キャラとボタンの数が合わないため処理を終了します。");
            yield break;
        }


        for (int i = 0; i < m_iconButton.Length; i++)
        {
            // Declared inside the loop, so each tap handler captures its own id.
            var charaID = viewList[i].Id;

			var img = m_iconButton[i].gameObject.GetComponent<Image>();
			ResourceMan.i.SetCharaIcon(viewList[i].Id,img, false, false, true);
         
            if (viewList[i].IsNew)
            {
                // Looks up child objects by path under the button, so these paths must exist for
                // new characters.
                var newImage = m_iconButton[i].gameObject.transform.Find("icon/New").gameObject;
                newImage.SetActive(true);
                m_iconButton[i].gameObject.transform.Find("icon/LimitBreak").gameObject.SetActive(false);
                m_iconButton[i].gameObject.transform.Find("icon/ItemGet").gameObject.SetActive(false);
                // Blocks the wait loop below until the popup's close callback sets it back to
                // true.
                m_canReverse = false;
            }

            var rect = m_iconRect[i];
            rect.DORotate(m_endValue, m_duration, m_rotateMode).SetRelative();
            m_iconButton[i].SetOnClick(null, _ =>
            {
            // Checked when tapped, not when wired, so taps work only after the sequence has
            // completed.
            if(m_canCharaIconTap)
            {
				m_characterDetail.Open(charaID,null);
            }

            }, false, false);
            yield return new WaitForSeconds(m_reverseInterval);
            if (viewList[i].IsNew)
            {
                // Opens after the flip interval, so the card has turned before its details appear.
                m_characterDetail.Open(charaID, () =>
                {
                    m_canReverse = true;
                });
            }
            //カードの新規ポップが解放されるまで待つ
            while (!m_canReverse) {
                yield return null;
            }

			if(viewList[i].IsNew)
			{
				// Extra pause after a new character's popup closes, before the next card flips.
				yield return new WaitForSeconds(0.5f);
			}


            
        }

        // Enables tapping on every icon at once.
        m_canCharaIconTap = true;
        yield return null;
    }
}

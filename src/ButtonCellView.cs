/*
 * A scroller cell that shows a text label on its button and can add an achievement badge and a
 * quest clear or not-clear marker. The label comes from the node data: assigning NodeObjInfo
 * pushes the value through OnSetObjData, which Awake subscribes to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ButtonCellView : EnhancedNode
{

	[SerializeField]
	ButtonInstantiater btn;

    /// <summary>
    /// The img achievement badge.
    /// </summary>
    [SerializeField]
    Image imgAchievementBadge;

    //Questクリアバッチ
    [SerializeField]
    Image imgQuestClear;

    [SerializeField]
    Image imgQuestNotClear;


    /// <summary>
    /// The m_ quests.
    /// </summary>
    List<DB.Master.m_quest> m_Quests = new List<DB.Master.m_quest>();



    void Awake()
	{
		// AddTo ties the subscription to this component, and only non-null data is written. The
		// data must be a string, or the cast throws.
		OnSetObjData.Subscribe (obj => 
			{
				if (obj != null)
				{
					btn._text.text = (string)obj;
				}
			}).AddTo(this);
	}

    /// <summary>
    /// Shows the achievement badge.
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    public void ShowAchievementBadge(bool isShow)
    {
        if (imgAchievementBadge != null)
        {
            imgAchievementBadge.gameObject.SetActive(isShow);

            if (isShow)
            {
                var rect = _targetButton.rectTransform();
                var size = rect.sizeDelta;

                // The badge is moved under the button's RectTransform and then placed half the
                // button's size from its pivot. For example, a 200x80 button gives a local
                // position of (100, 40).
                imgAchievementBadge.GetComponent<RectTransform>().SetParent(rect);
                imgAchievementBadge.transform.localScale = Vector3.one;
                imgAchievementBadge.SetNativeSize();
                imgAchievementBadge.transform.localPosition = new Vector3(size.x / 2, size.y / 2, 0);

                imgAchievementBadge.SetBlink();
            }
        }
    }

    public void ShowQuestClearBadge(bool isQuestClear, int id_) 
    {
        // Both markers must be assigned, and then exactly one of them is shown.
        if ((imgQuestClear != null) && (imgQuestNotClear != null)) 
        {
            imgQuestClear.gameObject.SetActive(isQuestClear);
            imgQuestNotClear.gameObject.SetActive(!isQuestClear);
        }
    }

}

/*
 * Implements a tappable star rating. Initialize hides every star icon and wires button i so that a
 * tap sets m_starCount to i + 1, shows icons 0 through i, hides the rest, and then calls tapEvent.
 * Showing and hiding use 0.1-second scale tweens.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopUpStar : MonoBehaviour
{
    [SerializeField]
    private Button[] m_starButton;
    [SerializeField]
    private Image[] m_starIconImage;

    [HideInInspector]
    public int m_starCount;

    public void Initialize(Action tapEvent = null)
    {
        for (var i = 0; i < m_starIconImage.Length; ++i)
        {
            m_starIconImage[i].gameObject.SetActive(false);
        }
                
        for (int i = 0; i < m_starButton.Length; ++i)
        {
            // The copy gives each click handler its own index; a closure over i would share one
            // variable across all the handlers.
            var count = i;
            m_starButton[i].SetOnClick(null, _ =>
            {
                // Tapping the third button gives count 2, m_starCount 3, and shows icons 0, 1 and
                // 2.
                m_starCount = count + 1;
                ChangeStarCount(count);
                if (tapEvent != null)
                {
                    tapEvent();
                }
            });
        }
    }

    private void ChangeStarCount(int num)
    {
        for (int i = 0; i < m_starIconImage.Length; i++)
        {
            // Only icons whose visibility changes are animated; icons already in the right state
            // are left alone.
            if (i <= num)
            {
                // activeInHierarchy also reflects parent objects, so under an inactive parent
                // every icon counts as hidden.
                if (!m_starIconImage[i].gameObject.activeInHierarchy)
                {
                    StarAnimation(m_starIconImage[i], true);
                }
            }
            else
            {
                if (m_starIconImage[i].gameObject.activeInHierarchy)
                {
                    StarAnimation(m_starIconImage[i], false);
                }
            }
        }
    }

    private void StarAnimation(Image target, bool isOpen)
    {
        if (isOpen)
        {
            target.gameObject.SetActive(true);
            target.transform.localScale = new Vector3(0, 0, 0);
            target.transform.DOScale(new Vector3(1, 1, 1), 0.1f);
        }
        else
        {
            // The icon stays active while it shrinks from full scale and is deactivated only when
            // the tween completes.
            target.gameObject.SetActive(true);
            target.transform.localScale = new Vector3(1, 1, 1);
            target.transform.DOScale(new Vector3(0, 0, 0), 0.1f).OnComplete(() =>
            {
                target.gameObject.SetActive(false);
            });
        }
    }
}

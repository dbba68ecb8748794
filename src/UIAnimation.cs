using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens and closes panels: Open shows them and grows them from nothing, Close shrinks them and
/// hides them. aOnDone runs once all of them have finished.
/// </summary>
public static class UIAnimation
{
    const float DURATION = 0.2f;

    public static void Open(List<RectTransform> aList, Action aOnDone)
    {
        Run(aList, true, aOnDone);
    }

    public static void Close(List<RectTransform> aList, Action aOnDone)
    {
        Run(aList, false, aOnDone);
    }

    static void Run(List<RectTransform> aList, bool aOpen, Action aOnDone)
    {
        int lLeft = aList.Count;
        if (lLeft == 0)
        {
            if (aOnDone != null) aOnDone();
            return;
        }
        foreach (RectTransform lRect in aList)
        {
            if (aOpen)
            {
                lRect.gameObject.SetActive(true);
                lRect.localScale = Vector3.zero;
            }
            RectTransform lTarget = lRect;
            lRect.DOScale(aOpen ? Vector3.one : Vector3.zero, DURATION).OnComplete(() =>
            {
                if (!aOpen)
                {
                    lTarget.gameObject.SetActive(false);
                    lTarget.localScale = Vector3.one;
                }
                if (--lLeft == 0 && aOnDone != null) aOnDone();
            });
        }
    }
}

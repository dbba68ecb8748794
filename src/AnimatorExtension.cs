using System;
using UnityEngine;

public static class AnimatorExtension
{
    /// <summary>
    /// Calls aOnDone once, on the frame the animator's base layer is in aStateName with at least
    /// aNormalizedTime of it played (1 = played once through); also when the animator is
    /// destroyed first, so the callback checks it.
    /// </summary>
    public static void SetCallBack(this Animator aAnimator, string aStateName, float aNormalizedTime, Action aOnDone)
    {
        CoroutineMngr.WaitUntil(() =>
        {
            if (aAnimator == null)
            {
                return true;
            }
            var lInfo = aAnimator.GetCurrentAnimatorStateInfo(0);
            return lInfo.IsName(aStateName) && lInfo.normalizedTime >= aNormalizedTime;
        }, aOnDone);
    }
}

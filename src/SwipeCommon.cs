using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Horizontal swipes of the pointer (ARInputMan): when a drag ends, OnLeft or OnRight gets how
/// far it went, in pixels.
/// </summary>
public class SwipeCommon
{
    public IObservable<float> OnLeft { get { return Swipes().Where(x => x < 0).Select(x => -x); } }
    public IObservable<float> OnRight { get { return Swipes().Where(x => x > 0); } }

    IObservable<float> Swipes()
    {
        bool dragging = false;
        return SingletonBehaviour<ARInputMan>.i.UpdateAsObservable().Select(_ =>
        {
            var info = SingletonBehaviour<ARInputMan>.i.GetInputInfo();
            bool now = info._InputState == ARInputMan.InputState.drag_start || info._InputState == ARInputMan.InputState.drag;
            float dx = dragging && !now ? info._V2ScreenInputCur.x - info._V2ScreenInputStart.x : 0f;
            dragging = now;
            return dx;
        }).Where(x => x != 0f);
    }
}

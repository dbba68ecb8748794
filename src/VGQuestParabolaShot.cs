using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A shot that flies in an arc to its target and lands there; later shots of a volley fly a little
/// longer.
/// </summary>
public class VGQuestParabolaShot : VGQuestEffect, ICamEffect
{
    public VGQuestCameraMgr CamMgr { get; set; }

    public float _flightTime = 1f;

    Sequence _seq;

    public void Shot(Vector3 aStartPos, Transform aTarget, EffectPool aPool, Action aHitAction, int aShotCnt)
    {
        PlayEffect(aStartPos, aPool);
        Vector3 end = aTarget.position;
        Vector3 top = (aStartPos + end) * 0.5f + new Vector3(0, Vector3.Distance(aStartPos, end) * 0.25f, 0);
        _seq = DOTween.Sequence();
        _seq.Append(transform.DOPath(new[] { aStartPos, top, end }, _flightTime + aShotCnt * 0.1f, PathType.CatmullRom));
        _seq.OnComplete(() =>
        {
            if (aHitAction != null)
            {
                aHitAction();
            }
            gameObject.SetActive(false);
        });
    }

    public override void OnReturn()
    {
        base.OnReturn();
        CamMgr = null;
        if (null != _seq)
        {
            _seq.Kill(false);
        }
    }
}

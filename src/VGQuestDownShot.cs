/*
 * Pooled downward shot that attaches to its target and can drive the skill camera. After the
 * player's _duration, counted by the pause-aware Timer, it runs the hit callback, moves back under
 * the pool parent and deactivates.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class VGQuestDownShot : VGQuestEffect,ICamEffect
{
    public VGQuestCameraMgr CamMgr { get; set; }

    public void Shot(Vector3 aStartPos, Transform aTarget, EffectPool aPool, Action aHitAction)
    {
        PlayEffect(aStartPos, aPool);
        this.transform.SetParent(aTarget);
        // A boss target sits at z 0 with the boss camera and z 15 without it; other targets during
        // a boss or mid-boss wave sit at z 3; outside those waves every target sits at 0.
        if (VGQuestTPSManager.i._enemyGenerator.Bossflag || VGQuestTPSManager.i._enemyGenerator.ChuBossflag)
        {
            if (aTarget.GetComponent<VGQuestBossEnemy>() != null)
            {
                if (VGQuestTPSManager.i._bossCam)
                {
                    transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    transform.localPosition = new Vector3(0, 0, 15);
                }
            }
            else
            {
                transform.localPosition = new Vector3(0, 0, 3);
            }
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }

        if (CamMgr != null)
        {
            int indx = CamMgr.SkillCam(aTarget, base.transform, 2);
            VGQuestTPSManager.i.seq.Kill();
            VGQuestTPSManager.i._camera.transform.localPosition = new Vector3(0, 2, -1);
            VGQuestTPSManager.i._camera.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // Delegates are immutable, so += builds a new one in the parameter itself. The timer
            // lambda captures that parameter, so it also runs the camera hit and shake, even when
            // the caller passed null.
            aHitAction += () =>
            {
                if (CamMgr != null)
                {
                    CamMgr.HitCam(indx, 2, 1);
                }
                VGQuestTPSManager.i._camera.transform.DOShakePosition(0.5f,1f,10,90,false,false);
            };
        }

        Timer(VGQuestTPSManager.i._player._duration, () =>
        {
            aHitAction.Invoke();

            this.transform.SetParent(m_pool._parent);
            this.gameObject.SetActive(false);
        });
    }

    public override void OnReturn()
    {
        base.OnReturn();
        // Clearing CamMgr keeps a reused instance from driving a camera it was not given.
        CamMgr = null;
    }


    public override void OnParticleEnd()
    {
    }
}

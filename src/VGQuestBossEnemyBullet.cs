/*
 * Boss beam effect that plays its animation after taking its place from the pool, reports the hit
 * after _delay seconds and hides itself 1.5 s later. Both waits use the pause-aware Timer, so
 * paused time does not count. When the boss camera is on, the effect moves to local z 408.5.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class VGQuestBossEnemyBullet : VGQuestEffect
{
    private Animation m_animation;

    public float _delay = 4f;

    public void Shot(Vector3 aStartPos, Transform aTarget, EffectPool aPool, Action aHitAction)
    {

        PlayEffect(aStartPos, aPool);
        m_animation = GetComponent<Animation>();
        m_animation.Play();

        if (VGQuestTPSManager.i._bossCam)
        {
            gameObject.transform.localPosition = new Vector3(0f, 0f, 408.5f);
        }

        Timer(_delay, () =>
        {
            aHitAction.Invoke();
        });
        Timer(_delay + 1.5f, () =>
        {
            gameObject.SetActive(false);
        });
    }

    public override bool Pause
    {
        get => base.Pause;
        set
        {
            // base.Pause sets m_pause first, which holds the Timer coroutines. This override then
            // freezes or resumes the animation clip and collects the child particle systems again,
            // pausing or playing each one whatever its current state.
            base.Pause = value;
            if (value)
            {
                m_animation[m_animation.clip.name].speed = 0f;
                _PsArr = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < _PsArr.Length; i++)
                {
                    _PsArr[i].Pause();
                }
            }
            else
            {
                m_animation[m_animation.clip.name].speed = 1f;
                _PsArr = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < _PsArr.Length; i++)
                {
                    _PsArr[i].Play();
                }
            }

        }
    }
}

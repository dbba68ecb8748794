/*
 * Base for pooled effects with a reactive pause flag. While the flag is set, OnUpdate is skipped
 * and Timer countdowns stop, and the Pause setter pauses playing particle systems in _PsArr and
 * resumes paused ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class VGQuestEffect : EffectPooler
{
    public enum BulletType
    {
        none = 0,
        standerd = 1,
        down = 2,
        curve = 3
    }

    public BoolReactiveProperty m_pause = new BoolReactiveProperty();
    public virtual bool Pause
    {
        get => m_pause.Value;
        set
        {
            m_pause.Value = value;
            for (int i = 0; i < _PsArr.Length; i++)
            {
                if (value)
                {
                    if (_PsArr[i].isPlaying)
                    {
                        _PsArr[i].Pause();
                    }
                }
                else
                {
                    if (_PsArr[i].isPaused)
                    {
                        _PsArr[i].Play();
                    }
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!m_pause.Value)
        {
            OnUpdate();
        }
    }
    public virtual void OnUpdate()
    {

    }
    public virtual void Timer(float aT, Action aDone)
    {
        // StartCoroutine needs an active object, so on an inactive one aDone never runs;
        // deactivating the object also stops a countdown that is already running.
        if (this.gameObject && this.gameObject.activeInHierarchy)
        {
            StartCoroutine(timer(aT, aDone));
        }
    }

    private IEnumerator timer(float aT, Action aDone)
    {
        // Paused time is not counted, and aDone runs on the frame after the last subtraction
        // brings the total to zero.
        while (aT > 0)
        {
            if (m_pause.Value)
            {
                yield return new WaitWhile(() => m_pause.Value);
            }
            aT -= Time.deltaTime;
            yield return null;
        }
        aDone.Invoke();
    }
}

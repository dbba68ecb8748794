using System;
using UnityEngine;

/// <summary>
/// A pooled battle effect: PlayEffect places and plays it; when its particles have all ended
/// (OnParticleEnd) it hides, and hiding hands it back to its pool (OnReturn) after telling
/// _OnDisable, whose handlers last one use.
/// </summary>
public class EffectPooler : MonoBehaviour
{
    [NonSerialized] public EffectPool m_pool;
    [NonSerialized] public ParticleSystem[] _PsArr = new ParticleSystem[0];
    public Action _OnDisable;

    bool _playing;

    public void PlayEffect(Vector3 aPos, EffectPool aPool)
    {
        PlayBarrier(aPos, aPool);
        _playing = true;
    }

    /// <summary>
    /// Places and plays the effect without the end on particle end: a barrier stays until hidden.
    /// </summary>
    public void PlayBarrier(Vector3 aPos, EffectPool aPool)
    {
        m_pool = aPool;
        transform.position = aPos;
        gameObject.SetActive(true);
        _PsArr = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < _PsArr.Length; i++)
        {
            _PsArr[i].Play();
        }
    }

    protected virtual void Update()
    {
        if (!_playing || _PsArr.Length == 0)
        {
            return;
        }
        for (int i = 0; i < _PsArr.Length; i++)
        {
            if (_PsArr[i].IsAlive())
            {
                return;
            }
        }
        _playing = false;
        OnParticleEnd();
    }

    public virtual void OnParticleEnd()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnReturn()
    {
        _playing = false;
    }

    void OnDisable()
    {
        Action done = _OnDisable;
        _OnDisable = null;
        if (done != null)
        {
            done();
        }
        if (m_pool != null)
        {
            m_pool.Return(this);
        }
    }
}

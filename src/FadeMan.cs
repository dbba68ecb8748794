using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the screen (fade out) and uncovers it (fade in). _fade is how much it is covered,
/// 0 to 1; while it is not 0 and _BlockBtn is set, buttons ignore taps.
/// </summary>
public class FadeMan : SingletonBehaviour<FadeMan>
{
    public Image _Cover;
    public Image _Logo;
    public float _FadeTime = 0.25f;
    public bool _BlockBtn = true;

    public float _fade;

    public enum FadeMode
    {
        FADEIN,
        FADEOUT
    }

    public enum FadeState
    {
        FADING,
        DONE
    }

    /// <summary>
    /// The last fade started, and whether it has finished.
    /// </summary>
    public FadeMode _fadeMode = FadeMode.FADEIN;
    public FadeState _fadeState = FadeState.DONE;

    public void StartFadeOut(Action aOnDone = null)
    {
        StopAllCoroutines();
        _fadeMode = FadeMode.FADEOUT;
        StartCoroutine(Fade(1f, aOnDone));
    }

    public void StartFadeIn(Action aOnDone = null)
    {
        StopAllCoroutines();
        _fadeMode = FadeMode.FADEIN;
        StartCoroutine(Fade(0f, aOnDone));
    }

    private IEnumerator Fade(float aTo, Action aOnDone)
    {
        _fadeState = FadeState.FADING;
        float from = _fade;
        for (float t = 0f; t < _FadeTime; t += Time.deltaTime)
        {
            SetFade(Mathf.Lerp(from, aTo, t / _FadeTime));
            yield return null;
        }
        SetFade(aTo);
        _fadeState = FadeState.DONE;
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    private void SetFade(float aFade)
    {
        _fade = aFade;
        Color c = _Cover.color;
        c.a = aFade;
        _Cover.color = c;
        _Cover.gameObject.SetActive(aFade != 0f);
    }
}

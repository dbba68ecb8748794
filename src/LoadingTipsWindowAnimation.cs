/*
 * Cycles random tips. Init reads the tips master, hides the object when the list is null, shows a
 * random tip and fades it in. Each fade takes 0.25 s; after fading in the code waits _Wait
 * seconds, fades out, picks a new tip and fades back in with no wait, repeating endlessly. The
 * Next button cancels the pending tween or wait and starts the fade-out early.
 */
using DB.Master;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingTipsWindowAnimation : MonoBehaviour
{
    [SerializeField]
    private Text _TipsTitle;
    [SerializeField]
    private Text _TipsText ;
    [SerializeField]
    private Button _Next   ;

    [SerializeField]
    private float _Wait    = 8f;

    private System.Collections.Generic.List<m_tips> _mTipsLiat;

    private int _Rand;

    private Color _Color;

    /// <summary>
    /// The running fade and the pending wait are kept so the Next button can cancel either one.
    /// </summary>
    Tweener _Tweener;
    IEnumerator _WaitForSeconds;

    // Start
    public void Start()
    {
        _Next.SetOnClickIgnoreBlock(null,
            (_) => {
                if (_Tweener != null)
                {
                    _Tweener.Kill();
                }

                if (_WaitForSeconds != null)
                {
                    StopCoroutine(_WaitForSeconds);
                }

                FadeColor(false, _Color);
            }
        );
    }

    public void Init()
    {
        _mTipsLiat = m_tips.GetAll();

        gameObject.SetActive(_mTipsLiat != null);

        if (_mTipsLiat == null)
        {
            return;
        }

        SetText();

        _Color = new Color(1, 1, 1, 0);

        FadeColor(true, _Color);
    }

    //わざとコルーチン使ってないのは、ボタン用。
    private void SetText()
    {
        if (_mTipsLiat != null)
        {
            // Random.Range with int bounds excludes the maximum, so any index of the list can come
            // up, including the tip just shown.
            _Rand = Random.Range(0, _mTipsLiat.Count);

            _TipsTitle.text = _mTipsLiat[_Rand].title;
            _TipsText .text = _mTipsLiat[_Rand].description;
        }
    }
    private void FadeColor(bool aFadeIn, Color aColor)
    {
        float EndVal = 0;

        if(aFadeIn)
        {
            EndVal = 1;
        }

        _Tweener = DOTween.ToAlpha(() => aColor,
            c => 
            {
                aColor = c;

                _TipsTitle.color = c;
                _TipsText .color = c;
            },
            EndVal, 0.25f
        ).OnComplete(() =>
        {
            _Tweener = null;

            float Wait = 0;

            if (aFadeIn)
            {
                Wait = _Wait;
            }
            else
            {
                SetText();
            }

            _WaitForSeconds = this.WaitForSeconds(Wait, () =>
            {
                // Flipping the direction makes each completed fade schedule the opposite one.
                aFadeIn = !aFadeIn;
                FadeColor(aFadeIn, aColor);
                _WaitForSeconds = null;
            });
        });
    }
}

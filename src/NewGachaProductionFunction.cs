/*
 * Runs one gacha reveal on an object with its own Animator. Awake hides every effect and text
 * object and saves the animator speed. ShowEffect turns on the effect chosen by SetEffectType.
 * ShowIAText works only after SetIAText: it fades in the chosen text, starts the IA animator and
 * pauses the main animator. HideIAText, run by a timer after _duration seconds or from outside, or
 * SkipIaHide, brings back the saved speed, and the shared _IsHide flag lets only the first of them
 * act.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class NewGachaProductionFunction : MonoBehaviour
{
    [Header("いあさまがいる秒数")]
    [SerializeField]
    private float _duration = 3f;

    //エフェクトオブジェクト
    [SerializeField]
    private GameObject _normalEffect;
    [SerializeField]
    private GameObject _goldEffect;
    [SerializeField]
    private GameObject _raibowEffect;

    //イアさまオブジェクト
    [SerializeField]
    private GameObject _iaRoot;

    //イアさまテキストオブジェクト
    [SerializeField]
    private GameObject _iaTextBackImage;
    [SerializeField]
    private GameObject _iaText1;
    [SerializeField]
    private GameObject _iaText2;
    [SerializeField]
    private GameObject _iaText3;

    [Header("表示するエフェクトを選ぶ")]
    [Space]
    [SerializeField]
    private EffectType _effectType = new EffectType();

    [Header("イア様テキスト")]
    [SerializeField]
    private bool _isShowIAText = false;
    [SerializeField]
    private IATextType _iaTextType = new IATextType();
    [SerializeField]
    private Animator _animatorIA = null;
    [SerializeField]
    private SkeletonAnimator _skAnimator = null;

    private Animator _animator = null;
    /// <summary>
    /// Main animator speed saved in Awake and put back when the IA segment ends, so the production
    /// resumes at its first pace.
    /// </summary>
    private float _speed;

    /// <summary>
    /// Set by whichever of HideIAText or SkipIaHide runs first. Only Start clears it, so a second
    /// IA segment on the same instance would not hide again.
    /// </summary>
    private bool _IsHide = false;
    public bool mIsPushIcon = false;

    /// <summary>
    /// エフェクトの種類
    /// </summary>
    public enum EffectType
    {
        None, //非表示
        Normal, //通常
        Gold, //金枠
        Rainbow, //虹枠
    }
    /// <summary>
    /// 表示するイア様のテキストの種類
    /// </summary>
    public enum IATextType
    {
        Text1,
        Text2,
        Text3,
    }

    private void OnDestroy()
    {
        _animatorIA = null;
        _skAnimator = null;
        _animator = null;
    }
    // Use this for initialization
    void Awake()
    {
        _animator = this.GetComponent<Animator>();
        // GetComponent must find an Animator on this same GameObject, or reading its speed here
        // throws.
        _speed = _animator.speed;

        //エフェクト系
        _normalEffect.gameObject.SetActive(false);
        _goldEffect.gameObject.SetActive(false);
        _raibowEffect.gameObject.SetActive(false);

        //イアさまテキスト系と背景系
        _iaTextBackImage.gameObject.SetActive(false);
        _iaText1.gameObject.SetActive(false);
        _iaText2.gameObject.SetActive(false);
        _iaText3.gameObject.SetActive(false);

        mIsPushIcon = false;
    }

    void Start()
    {
        // The IA animator stays off until ShowIAText sets its trigger and enables it.
        _animatorIA.enabled = false;
        _IsHide = false;
    }

    /// <summary>
    /// エフェクト表示
    /// </summary>
    public void ShowEffect()
    {
        switch (_effectType)
        {
            case EffectType.None:
                break;
            case EffectType.Normal:
                _normalEffect.gameObject.SetActive(true);
                break;
            case EffectType.Gold:
                _goldEffect.gameObject.SetActive(true);
                break;
            case EffectType.Rainbow:
                _raibowEffect.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void HideEffect()
    {
        _normalEffect.gameObject.SetActive(false);
        _goldEffect.gameObject.SetActive(false);
        _raibowEffect.gameObject.SetActive(false);

        mIsPushIcon = true;
    }

    /// <summary>
    /// イア様テキスト表示
    /// </summary>
    public void ShowIAText()
    {
        if (_isShowIAText)
        {
            _iaTextBackImage.gameObject.SetActive(true);

            // The hide timer starts as the text appears. If SkipIaHide ran first, HideIAText
            // returns at once through _IsHide.
            StartCoroutine(IACoroutine());
            switch (_iaTextType)
            {
                case IATextType.Text1:
                    _iaText1.gameObject.SetActive(true);
                    break;
                case IATextType.Text2:
                    _iaText2.gameObject.SetActive(true);
                    break;
                case IATextType.Text3:
                    _iaText3.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            // The true argument includes inactive children, so the text objects turned on just
            // above are faded too.
            var comp = _iaTextBackImage.GetComponentsInChildren<Image>(true);
            for (var i = 0; i < comp.Length; ++i)
            {
                // Each image starts fully transparent and fades to opaque over 0.5 seconds.
                comp[i].color = Color.white.GetAlphaApplied(0f);
                comp[i].DOFade(1f, 0.5f);
            }
            _iaRoot.gameObject.SetActive(true);
            _animatorIA.SetTrigger("Gacha2");
            _animatorIA.enabled = true;
            // A speed of zero freezes the main timeline while the IA animation plays.
            _animator.speed = 0f;
        }
    }

    public void ShowCard()
    {

    }

    private IEnumerator IACoroutine()
    {
        yield return new WaitForSeconds(_duration);
        HideIAText();
    }
    public void HideIAText()
    {
        if (_IsHide)
        {
            return;
        }
        _IsHide = true;
        _animatorIA.SetTrigger("Gacha2_exit");
        var comp = _iaTextBackImage.GetComponentsInChildren<Image>(true);
        for (var i = 0; i < comp.Length; ++i)
        {
            // A callback is attached to each image, so with three images the deactivation runs
            // three times. With no Image children, no callback fires and the text objects stay
            // active.
            comp[i].DOFade(0f, 0.3f).OnComplete(
            () =>
            {
                _iaTextBackImage.gameObject.SetActive(false);
                _iaText1.gameObject.SetActive(false);
                _iaText2.gameObject.SetActive(false);
                _iaText3.gameObject.SetActive(false);
            });
        }
        // Speed comes back at once, not after the 0.3-second fade, so the main animation resumes
        // during the fade-out.
        _animator.speed = _speed;
    }

    //  出現のエフェクト
    public void SetEffectType(EffectType etype)
    {
        _effectType = etype;
    }

    //  いあさまテキストのセット
    public void SetIAText(IATextType mia)
    {
        // This is the only place that turns IA text on, so it must run before ShowIAText.
        _isShowIAText = true;
        _iaTextType = mia;
    }

    public void SkipIaHide()
    {
        if (_IsHide)
        {
            return;
        }
        _IsHide = true;
        // Unlike HideIAText, this switches the IA animator's object off outright, with no exit
        // trigger and no fade.
        _animatorIA.gameObject.SetActive(false);
        _iaTextBackImage.gameObject.SetActive(false);
        _iaText1.gameObject.SetActive(false);
        _iaText2.gameObject.SetActive(false);
        _iaText3.gameObject.SetActive(false);
        _animator.speed = _speed;
    }
}

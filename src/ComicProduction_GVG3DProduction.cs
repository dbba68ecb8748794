/*
 * Drives one comic panel element that plays an Animator-driven opening and a DOTween scale of a
 * close button, plus fade-in and fade-out of up to five images. Animation stores the caller's
 * callback in m_callback. On the open path it only fires the Animator "Start" trigger, and the
 * stored callback runs later, when ButtonOpen finishes its scale-up. On the close path it scales
 * the button down and calls back as soon as that tween completes. Skip ignores m_callback and
 * calls back from its own tween, and the argument-less OpenFukidashi and CloseFukidashi methods
 * are each tied to a fixed index of m_fukidashiImage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ComicProduction_GVG3DProduction : ComicProduction_Base
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Image[] m_fukidashiImage;

    private System.Action m_callback;

    private Animator m_animator;

    private void Awake()
    {
        // Clicking the close button only advances the tutorial, and only while
        // TutorialMan.CheckTutorial reports one in progress; otherwise the click does nothing
        // here.
        closeButton.SetOnClick(_ =>
        {
            if (TutorialMan.CheckTutorial())
            {
                TutorialMan.NextTutorial();
            }
        });
        m_animator = GetComponent<Animator>();
        // A UITextFormatter with the num_white_s format is added only when the button has a child
        // Text and that Text has no formatter yet, so one already set up in the scene is kept as
        // it is.
        Text closeButtonText = closeButton.gameObject.GetComponentInChildren<Text>();
        UITextFormatter buttonTextFormatter = closeButtonText != null ? closeButtonText.GetComponent<UITextFormatter>() : null;
        if (closeButtonText != null && buttonTextFormatter == null)
        {
            buttonTextFormatter = closeButtonText.gameObject.AddComponent<UITextFormatter>();
            buttonTextFormatter._Format = UITextFormatter.Format.num_white_s;
            buttonTextFormatter.Apply();
        }
    }

    public override void Animation(System.Action callback)
    {
        m_callback = callback;
        // m_animationType is set on the base class; a type other than Open or Close stores the
        // callback and does nothing else.
        if (m_animationType == AnimationType.Open)
        {
            m_animator.SetTrigger("Start");
        }
        else if (m_animationType == AnimationType.Close)
        {
            ButtonClose();
        }
    }

    public void ButtonOpen()
    {
        // Scales the button back to 1 over 0.3 seconds with an overshooting ease, then runs the
        // callback that Animation stored.
        closeButton.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_callback();
        });
    }

    public void ButtonClose()
    {
        closeButton.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            m_callback();
        });
    }

    private void ButtonAnimation()
    {
        if (m_animationType == AnimationType.Open)
        {
            closeButton.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                m_callback();
            });
        }
        else if (m_animationType == AnimationType.Close)
        {
            closeButton.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                m_callback();
            });
        }
    }

    public override void Skip(System.Action callback)
    {
        closeButton.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            callback();
        });
    }

    /// <summary>
    /// Each OpenFukidashiN and CloseFukidashiN uses index N-1, so m_fukidashiImage needs at least
    /// five entries before OpenFukidashi5 or CloseFukidashi5 runs.
    /// </summary>
    public void OpenFukidashi1()
    {
        OpenFukidashiAnimation(m_fukidashiImage[0]);
    }

    public void OpenFukidashi2()
    {
        OpenFukidashiAnimation(m_fukidashiImage[1]);
    }

    public void OpenFukidashi3()
    {
        OpenFukidashiAnimation(m_fukidashiImage[2]);
    }

    public void OpenFukidashi4()
    {
        OpenFukidashiAnimation(m_fukidashiImage[3]);
    }

    public void OpenFukidashi5()
    {
        OpenFukidashiAnimation(m_fukidashiImage[4]);
    }

    public void CloseFukidashi1()
    {
        CloseFukidashiAnimation(m_fukidashiImage[0]);
    }

    public void CloseFukidashi2()
    {
        CloseFukidashiAnimation(m_fukidashiImage[1]);
    }

    public void CloseFukidashi3()
    {
        CloseFukidashiAnimation(m_fukidashiImage[2]);
    }

    public void CloseFukidashi4()
    {
        CloseFukidashiAnimation(m_fukidashiImage[3]);
    }

    public void CloseFukidashi5()
    {
        CloseFukidashiAnimation(m_fukidashiImage[4]);
    }

    private void OpenFukidashiAnimation(Image img)
    {
        // The zero-length fade sets alpha to 0 before the object is activated, so the image fades
        // in from transparent over 0.5 seconds instead of first showing its old alpha.
        img.DOFade(0.0f, 0.0f).OnComplete(() =>
        {
            img.gameObject.SetActive(true);
            img.DOFade(1.0f, 0.5f);
        });
    }

    private void CloseFukidashiAnimation(Image img)
    {
        // The object is deactivated only after the 0.5-second fade to transparent has completed.
        img.DOFade(0.0f, 0.5f).OnComplete(() =>
        {
            img.gameObject.SetActive(false);
        });
    }
}

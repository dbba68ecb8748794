using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides the piece into its place (Open) from below, or out of it (Close), over m_duration.
/// </summary>
public class ComicProduction_SlideIn : ComicProduction_Base
{
    public enum MoveType
    {
        Up
    }

    public MoveType m_moveType;

    [SerializeField]
    float m_duration = 0.3f;

    [SerializeField]
    float m_distance = 50f;

    public override void Animation(System.Action callback = null)
    {
        Slide(m_duration, callback);
    }

    public override void Skip(System.Action callback = null)
    {
        Slide(0f, callback);
    }

    void Slide(float duration, System.Action callback)
    {
        KillSequence();
        // The piece's place is where it stands; it comes up from m_distance below it (Open) or
        // goes down there and hides, back in its place for the next open (Close).
        Vector3 place = transform.localPosition;
        Vector3 below = place - new Vector3(0f, m_distance, 0f);
        bool open = m_animationType == AnimationType.Open;
        if (open)
        {
            gameObject.SetActive(true);
            transform.localPosition = below;
        }
        m_seq = DOTween.Sequence().Append(transform.DOLocalMove(open ? place : below, duration)).OnComplete(() =>
        {
            if (!open)
            {
                transform.localPosition = place;
                gameObject.SetActive(false);
            }
            if (callback != null)
                callback();
        });
    }
}

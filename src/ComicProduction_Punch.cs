/*
 * Plays a DOTween punch on the transform's position, rotation or scale, chosen by m_puchType, and
 * calls the callback when the punch completes. The punch uses m_punchValue as its strength and
 * passes m_duration, m_vibrato and m_elasticity straight through; with the default zero vector,
 * nothing visibly moves.
 */
using UnityEngine;
using DG.Tweening;

public class ComicProduction_Punch : ComicProduction_Base
{
    public enum PunchType
    {
        Position,
        Rotation,
        Scale
    }

    [SerializeField]
    private PunchType m_puchType = PunchType.Position;

    /// <summary>
    /// Acts as a position offset, a rotation in degrees or a scale change, depending on m_puchType.
    /// </summary>
    [SerializeField]
    private Vector3 m_punchValue = Vector3.zero;

    [SerializeField]
    private float m_duration = 0.5f;

    [SerializeField]
    private int m_vibrato = 10;

    [SerializeField]
    private float m_elasticity = 1.0f;

    public override void Start()
    {
        base.Start();
    }

    public override void Animation(System.Action callback = null)
    {
        switch (m_puchType)
        {
            case PunchType.Position:
                {
                    // The final false leaves snapping off, so position values are not rounded to
                    // whole numbers.
                    transform.DOPunchPosition(m_punchValue, m_duration, m_vibrato, m_elasticity, false).OnComplete(() =>
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        });
                    break;
                }
            case PunchType.Rotation:
                {
                    transform.DOPunchRotation(m_punchValue, m_duration, m_vibrato, m_elasticity).OnComplete(() =>
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        });
                    break;
                }
            case PunchType.Scale:
                {
                    transform.DOPunchScale(m_punchValue, m_duration, m_vibrato, m_elasticity).OnComplete(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                    break;
                }
        };
    }
}

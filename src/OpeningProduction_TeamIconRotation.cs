/*
 * Turns each icon about its local Z axis toward a shared target in the XZ plane, using DOTween.
 * Animation stores each icon's world rotation and starts one rotate sequence per icon. ResetValue
 * restores those stored rotations, and Skip kills any running sequences and snaps each icon to its
 * final angle.
 */
using UnityEngine;

using DG.Tweening;



public class OpeningProduction_TeamIconRotation : ProductionBase

{

    [SerializeField]

    Transform[] m_icon;

    [SerializeField]

    Transform m_target;

    [SerializeField]

    float m_duration = 0.3f;

    [SerializeField]

    Ease m_ease = Ease.OutQuint;

    /// <summary>
    /// Degrees added to the angle from Atan2 before it is applied.
    /// </summary>
    [SerializeField]

    int m_offset = -90;



    Sequence[] m_seq;

    Quaternion[] m_firstQuaternion;



    void Start()

    {

        if (!m_activeOnAwake)

        {

            for (int i = 0; i < m_icon.Length; i++)

            {

                m_icon[i].gameObject.SetActive(false);

            }

        }

    }



    public override void Initialize()

    {

        base.Initialize();

    }



    public override void Animation(System.Action callback = null)

    {

        base.Animation();

        m_seq = new Sequence[m_icon.Length];

        m_firstQuaternion = new Quaternion[m_icon.Length];

        for (int i = 0; i < m_icon.Length; i++)

        {

            m_firstQuaternion[i] = m_icon[i].rotation;

            float diffX = m_target.position.x - m_icon[i].position.x;

            float diffZ = m_target.position.z - m_icon[i].position.z;

            // Heading in the XZ plane from icon to target: diffX 0 and diffZ 1 give 90 degrees,
            // which the default offset of -90 turns into 0.
            float rad = Mathf.Atan2(diffZ, diffX);

            // The cast drops the fractional degrees, so 45.7 becomes 45.
            int angle = (int)(rad * Mathf.Rad2Deg);

            // Every icon's sequence calls CallBack when it completes, so CallBack runs once per
            // icon.
            m_seq[i] = DOTween.Sequence()

                        .Append(m_icon[i].DOLocalRotate(new Vector3(0, 0, angle + m_offset), m_duration)

                                        .SetEase(m_ease))

                        .OnComplete(() =>

                        {

                            CallBack();

                        });

        }

    }



    public override void ResetValue()

    {

        base.ResetValue();

        for (int i = 0; i < m_icon.Length; i++)

        {

            m_icon[i].rotation = m_firstQuaternion[i];

            if (!m_activeOnAwake)

            {

                m_icon[i].gameObject.SetActive(false);

            }

        }

    }



    public override void Skip()

    {

        base.Skip();

        for (int i = 0; i < m_icon.Length; i++)

        {

            if (m_seq != null) m_seq[i].Kill();

            float diffX = m_target.position.x - m_icon[i].position.x;

            float diffZ = m_target.position.z - m_icon[i].position.z;

            float rad = Mathf.Atan2(diffZ, diffX);

            int angle = (int)(rad * Mathf.Rad2Deg);

            // A zero duration applies the final angle at once, and as in Animation, each icon
            // calls CallBack.
            m_icon[i].DOLocalRotate(new Vector3(0, 0, angle + m_offset), 0)

                        .OnComplete(() =>

                        {

                            CallBack();

                        });

        }

    }

}

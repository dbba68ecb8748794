/*
 * Moves each transform in m_content around an ellipse centred on its parent's origin, recomputed
 * in Update while the flag is set. Initialize records local positions and rotations and applies
 * m_activeOnAwake. It must run before ResetValue, which stops the motion and restores those
 * records. Animation activates the objects and starts the orbit, and Skip sets them to
 * m_activeAfterAnimation while the orbit keeps running.
 */
using UnityEngine;
using DG.Tweening;

public class Production_TurnMove : ProductionBase
{
    [SerializeField]
    private float m_speed;
    [SerializeField]
    private float m_width;
    [SerializeField]
    private float m_height;

    [SerializeField]
    private Transform[] m_content;

    private bool m_isAnimation;
    private float m_animationStartTime;

    private Vector3[] m_firstPos;
    private Vector3[] m_firstRotation;

    public override void Initialize()
    {
        base.Initialize();
        m_firstPos = new Vector3[m_content.Length];
        m_firstRotation = new Vector3[m_content.Length];
        for (int i = 0; i < m_firstPos.Length; i++)
        {
            m_firstPos[i] = m_content[i].transform.localPosition;
            m_firstRotation[i] = m_content[i].transform.localRotation.eulerAngles;
            // m_activeOnAwake and m_activeAfterAnimation are used as members of ProductionBase.
            m_content[i].gameObject.SetActive(m_activeOnAwake);
        }
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();
        for(int i= 0;i< m_content.Length; i++)
        {
            m_content[i].gameObject.SetActive(true);
        }
        m_animationStartTime = Time.time;
        m_isAnimation = true;
    }

    private void Update()
    {
        if (m_isAnimation)
        {
            for (int i = 0; i < m_content.Length; i++)
            {
                // Elapsed seconds times m_speed is an angle in radians: with m_speed 2, m_width
                // 100 and m_height 50, after π/4 seconds the angle is π/2, giving x 0 and y 50.
                // One lap takes 2π/m_speed seconds.
                float x = Mathf.Cos((Time.time - m_animationStartTime) * m_speed) * m_width;
                float y = Mathf.Sin((Time.time - m_animationStartTime) * m_speed) * m_height;
                // Every transform gets the same x and y in its own parent space; only z is kept
                // per transform.
                float z = m_content[i].localPosition.z;
                m_content[i].localPosition = new Vector3(x, y, z);
            }
        }
    }

    public override void ResetValue()
    {
        base.ResetValue();

        for (int i = 0; i < m_content.Length; i++)
        {
            m_isAnimation = false;
            m_content[i].transform.localPosition = m_firstPos[i];
            m_content[i].transform.localRotation = Quaternion.Euler(m_firstRotation[i]);
            m_content[i].gameObject.SetActive(m_activeOnAwake);
        }
    }

    public override void Skip()
    {
        base.Skip();
        // Before any Animation, m_animationStartTime is 0, so elapsed time is Time.time.
        m_isAnimation = true;
        for (int i = 0; i < m_content.Length; i++)
        {
            m_content[i].gameObject.SetActive(m_activeAfterAnimation);
        }
    }
}

// Stand-in for iTween (the tween plug-in), written from its one caller: MoveAdd moves a GameObject by an
// amount, spread evenly over the given time on the frame loop (at once for a time of zero).
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 m_Left;
    float m_TimeLeft;

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        if (time <= 0f)
        {
            target.transform.localPosition += amount;
            return;
        }
        iTween t = target.AddComponent<iTween>();
        t.m_Left = amount;
        t.m_TimeLeft = time;
    }

    void Update()
    {
        float f = Mathf.Min(1f, Time.deltaTime / m_TimeLeft);
        Vector3 step = m_Left * f;
        transform.localPosition += step;
        m_Left -= step;
        m_TimeLeft -= Time.deltaTime;
        if (f >= 1f)
        {
            Destroy(this);
        }
    }
}

/*
 * Moves a transform in a straight tween from a recorded start offset to an end offset, both stored
 * relative to the parent and scaled by the canvas's scale against defaultScale. SetStartPos and
 * SetEndPos capture the current position as those offsets. Start computes the scale factor used by
 * Animation and the gizmos, while Skip recomputes it and jumps straight to the end.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ComicProduction_Move : ComicProduction_Base
{
    [SerializeField]
    public Ease m_ease;

    [Button("SetStartPos")]

    public int setStartPos;

    [SerializeField]
    public Vector3 m_startPos;

    public void SetStartPos()
    {
        // Stores a world-space offset from the parent rather than a local position, so the path
        // follows the parent wherever it moves.
        m_startPos = transform.position - transform.parent.position;
    }

    [Button("SetEndPos")]

    public int setEndPos;

    [SerializeField]
    public Vector3 m_endPos;

    public void SetEndPos()
    {
        m_endPos = transform.position - transform.parent.position;
    }

    [SerializeField]
    public float m_duration = 0.5f;

    private float defaultScale = 0.001202813f;

    private float canvasScaleMagnification; 

    public override void Start()
    {
        base.Start();

        float canvasScale = GetComponentInParent<CanvasScaler>().rectTransform().localScale.x;
        // Example: if the canvas scale equals defaultScale, the factor is 1 and positions pass
        // through unchanged; at twice that scale the factor is 2.
        canvasScaleMagnification = canvasScale / defaultScale;
    }

    void OnDrawGizmos()
    {
        Vector3 newStartPos = transform.parent.position + m_startPos;

        newStartPos.x *= canvasScaleMagnification;
        newStartPos.y *= canvasScaleMagnification;

        Vector3 newEndPos = transform.parent.position + m_endPos;

        newEndPos.x *= canvasScaleMagnification;
        newEndPos.y *= canvasScaleMagnification;

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(newStartPos, newEndPos);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(newStartPos, 0.01f);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(newEndPos, 0.01f);
    }

    public override void Animation(System.Action callback = null)
    {
        // Only x and y of the whole world position are scaled, not just the offset, and z is left
        // unchanged. Example: a parent at (1, 2, 0) with offset (0.5, 0, 0) and factor 2 gives (3,
        // 4, 0).
        Vector3 first = transform.parent.position + m_startPos;
        first.x *= canvasScaleMagnification;
        first.y *= canvasScaleMagnification;

        Vector3 end = transform.parent.position + m_endPos;
        end.x *= canvasScaleMagnification;
        end.y *= canvasScaleMagnification;

        transform.position = first;

        Vector3 endPos = end;

        KillSequence();

        m_seq = DOTween.Sequence().Append(transform.DOMove(endPos, m_duration).SetEase(m_ease)).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
    }

    public override void Skip(System.Action callback = null)
    {
        float canvasScale = GetComponentInParent<CanvasScaler>().rectTransform().localScale.x;
        canvasScaleMagnification = canvasScale / defaultScale;

        Vector3 first = transform.parent.position + m_startPos;
        first.x *= canvasScaleMagnification;
        first.y *= canvasScaleMagnification;

        Vector3 end = transform.parent.position + m_endPos;
        end.x *= canvasScaleMagnification;
        end.y *= canvasScaleMagnification;

        transform.position = first;

        Vector3 endPos = end;

        KillSequence();

        // A zero-duration move puts the object at the end point and still delivers the callback
        // through OnComplete.
        m_seq = DOTween.Sequence().Append(transform.DOMove(endPos, 0.0f)).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
    }
}

/*
 * Slides a target along local x, repeating every _Loop units: the offset is (_Cur % _Loop) times
 * the curve at that fraction, so _Loop 10 and _Cur 12.5 give 2.5 × curve(0.25).
 */
using UnityEngine;

public class ScrollBelt : ManagedBehaviour
{
    private float _Cur;
    private float _OriX;

    [SerializeField]
    private float _Loop;
    [SerializeField]
    private float _Speed;
    [SerializeField]
    private AnimationCurve _AniCurve;
    [SerializeField]
    private Transform _TraTage;

    void Start()
    {
        _OriX = _TraTage.localPosition.x;
    }
    protected override void ManagedUpdate()
    {
        _Cur += Time.deltaTime * _Speed;
        float percent = (_Cur % _Loop) / _Loop;
        _TraTage.SetLocalPositionX(_OriX + (_Cur % _Loop) * _AniCurve.Evaluate(percent));
    }
}

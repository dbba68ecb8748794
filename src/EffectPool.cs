using UniRx.Toolkit;
using UnityEngine;

/// <summary>
/// The pool of one battle effect: new ones are copies of the template under _parent.
/// </summary>
public class EffectPool : ObjectPool<EffectPooler>
{
    readonly EffectPooler _prefab;
    public readonly Transform _parent;

    public EffectPool(EffectPooler aPrefab, Transform aParent)
    {
        _prefab = aPrefab;
        _parent = aParent;
    }

    protected override EffectPooler CreateInstance()
    {
        return Object.Instantiate(_prefab, _parent);
    }

    protected override void OnBeforeReturn(EffectPooler instance)
    {
        base.OnBeforeReturn(instance);
        instance.OnReturn();
    }
}

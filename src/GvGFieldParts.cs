using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The GvG battle screen's kinds of battle (the screen itself is not in the project).
/// </summary>
public class GvGBattlePlayNewPresenter
{
    public enum GvGType
    {
        GvG,
        GvGSim,
    }
}

/// <summary>
/// A position's change in the GvG battle log (the battle's kinds are not in the project).
/// </summary>
public enum ChangeType
{
}

/// <summary>
/// A gear's HP gauge on the field: the filled rate moves to the HP over a duration.
/// </summary>
public class GvGGearHpGauge : MonoBehaviour
{
    public float _rate = 1f;
    Tweener _tween;

    public void Initialize(int aCurrentHp, int aMaxHp, bool aAnimation)
    {
        Fill(aCurrentHp, aMaxHp, aAnimation ? 0.5f : 0f);
    }

    public void Fill(int aCurrentHp, int aMaxHp, float aDuration)
    {
        float to = aMaxHp <= 0 ? 0f : Mathf.Clamp01((float)aCurrentHp / aMaxHp);
        if (_tween != null)
        {
            _tween.Kill();
            _tween = null;
        }
        if (aDuration <= 0f)
        {
            _rate = to;
            return;
        }
        _tween = DOTween.To(() => _rate, x => _rate = x, to, aDuration);
    }
}

/// <summary>
/// The circle under a gear in its attribute's colour.
/// </summary>
public class GvGGearAttributeCircle : MonoBehaviour
{
    public Def.Enum.Attribute _attribute;

    public void Set(Def.Enum.Attribute aAttribute)
    {
        _attribute = aAttribute;
    }
}

/// <summary>
/// A gear's explosion: starts it, and tells when it is over with its length.
/// </summary>
public class GvGGearExploder : MonoBehaviour
{
    public float _explosionTime = 1f;

    public void Explosion(Action aOnStart, Action<float> aOnDone)
    {
        aOnStart();
        StartCoroutine(Done(aOnDone));
    }

    System.Collections.IEnumerator Done(Action<float> aOnDone)
    {
        yield return new WaitForSeconds(_explosionTime);
        aOnDone(_explosionTime);
    }
}

/// <summary>
/// The points a camera takes to look at a gear.
/// </summary>
public class GvGGearCameraPosRoot : MonoBehaviour
{
}

/// <summary>
/// A buff or debuff icon over a gear.
/// </summary>
public class BuffOrDebuffIcon : MonoBehaviour
{
    public enum BuffOrDebuffType
    {
        Buff,
        Debuff,
    }

    public Def.Enum.ParamType _paramType;
    public BuffOrDebuffType _type;
    public int _duration;
}

/// <summary>
/// The buff and debuff icons over a gear: one per stat and kind, for its duration (seconds).
/// </summary>
public class BuffOrDebuffIconArea : MonoBehaviour
{
    public System.Collections.Generic.List<BuffOrDebuffIcon> _icons = new System.Collections.Generic.List<BuffOrDebuffIcon>();
    public Vector3 _iconScale = Vector3.one;
    public float _height;

    /// <summary>
    /// The icons' scale and their height over the gear.
    /// </summary>
    public void Initialzie(Vector3 aIconScale, float aHeight)
    {
        _iconScale = aIconScale;
        _height = aHeight;
    }

    public void AddIcon(Def.Enum.ParamType aParamType, BuffOrDebuffIcon.BuffOrDebuffType aType, int aDuration)
    {
        var icon = _icons.Find(x => x != null && x._paramType == aParamType && x._type == aType);
        if (icon == null)
        {
            icon = new GameObject(aParamType + "_" + aType).AddComponent<BuffOrDebuffIcon>();
            icon.transform.SetParent(transform, false);
            icon._paramType = aParamType;
            icon._type = aType;
            _icons.Add(icon);
        }
        icon._duration = aDuration;
        Destroy(icon.gameObject, aDuration);
    }

    public void DestroyAllBuffDebuffIcon()
    {
        foreach (var icon in _icons)
        {
            if (icon != null)
            {
                Destroy(icon.gameObject);
            }
        }
        _icons.Clear();
    }
}

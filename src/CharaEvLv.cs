using Spine.Unity;
using UnityEngine;

/// <summary>
/// The evolution stage (0, 1, 2) a crew's model shows.
/// </summary>
public class CharaEvLv : MonoBehaviour
{
    public int _EvLv;
    public SkeletonAnimation _skeletonAnimation;

    public void SetEvLv(int aEvLv)
    {
        _EvLv = aEvLv;
    }
}

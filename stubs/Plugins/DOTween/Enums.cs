// Stand-in for DOTween (DG.Tweening): enums and delegates, written from the game's callers.
namespace DG.Tweening
{
    /// <summary>
    /// Declares DOTween's enums and getter/setter delegates; Ease lacks DOTween's INTERNAL_Zero and
    /// INTERNAL_Custom members.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { Linear, CatmullRom, CubicBezier }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public enum SpiralMode { Expand, ExpandThenContract }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

// Stand-in for DOTween (DG.Tweening): enums and delegates, written from the game's callers.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum UpdateType { Normal, Late, Fixed, Manual }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom, CubicBezier }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

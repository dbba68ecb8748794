// Stand-in for DOTween (DG.Tweening.Sequence, RotateMode, PathType, PathMode), written from the game's callers. No built file
// makes a sequence (DOTween.Sequence), so only the null sequences the callers hold reach Append: as DOTween does
// with a sequence that is not alive, it leaves the call without effect.
namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        Sequence() { }

        internal override void Startup() { }

        internal override void Apply(float position, bool callbacks) { }
    }

    public static class SequenceExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s;
        }
    }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom, CubicBezier }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
}

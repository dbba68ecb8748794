// Stand-in for Spine (Spine.Skeleton, Spine.Unity.SkeletonAnimation, SkeletonAnimator, SkeletonExtensions), written from the game's callers.
using System;
using UnityEngine;

namespace Spine
{
    /// <summary>A skeleton's tint: the color every attachment is multiplied by.</summary>
    public class Skeleton
    {
        public float r = 1, g = 1, b = 1, a = 1;
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton shown in the world.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized]
        public Skeleton skeleton = new Skeleton();
    }

    /// <summary>A skeleton driven by an Animator.</summary>
    public class SkeletonAnimator : MonoBehaviour
    {
    }

    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton s)
        {
            return new Color(s.r, s.g, s.b, s.a);
        }

        public static void SetColor(this Skeleton s, Color color)
        {
            s.r = color.r;
            s.g = color.g;
            s.b = color.b;
            s.a = color.a;
        }
    }
}

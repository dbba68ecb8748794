// Stand-in for Spine (Spine.Skeleton, Slot, Bone, ExposedList, Spine.Unity.SkeletonAnimation, SkeletonAnimator,
// SkeletonExtensions), written from the game's callers. No skeleton data is loaded here: a skeleton has the slots added to it.
using System;
using UnityEngine;

namespace Spine
{
    /// <summary>A skeleton's tint: the color every attachment is multiplied by.</summary>
    public class Skeleton
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public ExposedList<Slot> slots = new ExposedList<Slot>();

        public ExposedList<Slot> Slots { get { return slots; } }

        /// <summary>The slot of that name, or null.</summary>
        public Slot FindSlot(string slotName)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots.Items[i].Data.name == slotName) return slots.Items[i];
            }
            return null;
        }
    }

    /// <summary>A list whose backing array (Items, the first Count used) is open to callers.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }

        public void ForEach(Action<T> action)
        {
            for (int i = 0; i < Count; i++) action(Items[i]);
        }
    }

    public class SlotData
    {
        public string name;
        public SlotData(string name) { this.name = name; }
    }

    /// <summary>A bone's position relative to its parent bone.</summary>
    public class Bone
    {
        public float x, y;
        public Vector3 GetLocalPosition() { return new Vector3(x, y, 0); }
    }

    /// <summary>A place on a bone where an attachment is drawn.</summary>
    public class Slot
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public SlotData Data;
        public Bone Bone;
        public Slot(SlotData data, Bone bone) { Data = data; Bone = bone; }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton shown in the world.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized]
        public Skeleton skeleton = new Skeleton();
        /// <summary>How fast the animation plays (0 holds it).</summary>
        public float timeScale = 1;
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

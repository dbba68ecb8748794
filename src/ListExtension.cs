using System.Collections.Generic;

public static class ListExtension
{
    /// <summary>
    /// True for a null or empty list.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this List<T> aList)
    {
        return aList == null || aList.Count == 0;
    }

    /// <summary>
    /// Removes and returns the first item; default when the list is empty.
    /// </summary>
    public static T Dequeue<T>(this List<T> aList)
    {
        if (aList.Count == 0)
        {
            return default(T);
        }
        T lFirst = aList[0];
        aList.RemoveAt(0);
        return lFirst;
    }

    /// <summary>
    /// The last item, left in the list; default when the list is empty or null.
    /// </summary>
    public static T Peek<T>(this List<T> aList)
    {
        if (aList == null || aList.Count == 0)
        {
            return default(T);
        }
        return aList[aList.Count - 1];
    }

    /// <summary>
    /// Removes and returns the last item; default when the list is empty.
    /// </summary>
    public static T Pop<T>(this List<T> aList)
    {
        if (aList.Count == 0)
        {
            return default(T);
        }
        T lLast = aList[aList.Count - 1];
        aList.RemoveAt(aList.Count - 1);
        return lLast;
    }

    /// <summary>
    /// One item picked at random; default when the list is empty.
    /// </summary>
    public static T GetAtRandom<T>(this List<T> aList)
    {
        if (aList.Count == 0)
        {
            return default(T);
        }
        return aList[UnityEngine.Random.Range(0, aList.Count)];
    }
}

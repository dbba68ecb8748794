using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtension
{
    public static T GetOrAddComponent<T>(this GameObject aGo) where T : Component
    {
        T lComp = aGo.GetComponent<T>();
        if (lComp == null)
        {
            lComp = aGo.AddComponent<T>();
        }
        return lComp;
    }

    /// <summary>
    /// This object and its children on aLayer; aIncludeInactive also the inactive children.
    /// </summary>
    public static void SetLayerRecursively(this GameObject aGo, int aLayer, bool aIncludeInactive = true)
    {
        aGo.layer = aLayer;
        foreach (Transform lChild in aGo.transform)
        {
            if (aIncludeInactive || lChild.gameObject.activeSelf)
            {
                lChild.gameObject.SetLayerRecursively(aLayer, aIncludeInactive);
            }
        }
    }

    public static List<T> GetComponentsInChildrenList<T>(this GameObject aGo, bool aIncludeInactive = false)
    {
        return new List<T>(aGo.GetComponentsInChildren<T>(aIncludeInactive));
    }

    /// <summary>
    /// The T components of the children, not of this object itself.
    /// </summary>
    public static List<T> GetComponentsInChildrenExcludeMySelfList<T>(this GameObject aGo, bool aIncludeInactive = false) where T : Component
    {
        var lList = aGo.GetComponentsInChildrenList<T>(aIncludeInactive);
        lList.RemoveAll(a => a.gameObject == aGo);
        return lList;
    }

    /// <summary>
    /// The T components of the children in order, not of this object itself.
    /// </summary>
    public static T[] GetComponentsInChildrenSelf<T>(this GameObject aGo, bool aIncludeInactive = false) where T : Component
    {
        return aGo.GetComponentsInChildrenExcludeMySelfList<T>(aIncludeInactive).ToArray();
    }
}

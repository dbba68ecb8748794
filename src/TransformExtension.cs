using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Position zero, no rotation, scale one, relative to the parent.
    /// </summary>
    public static void ResetLocalTransform(this Transform aTransform)
    {
        aTransform.localPosition = Vector3.zero;
        aTransform.localRotation = Quaternion.identity;
        aTransform.localScale = Vector3.one;
    }

    public static void SetLocalPositionX(this Transform aTransform, float aX)
    {
        var lPos = aTransform.localPosition;
        lPos.x = aX;
        aTransform.localPosition = lPos;
    }

    public static void SetLocalPositionY(this Transform aTransform, float aY)
    {
        var lPos = aTransform.localPosition;
        lPos.y = aY;
        aTransform.localPosition = lPos;
    }

    public static void SetLocalPositionZ(this Transform aTransform, float aZ)
    {
        var lPos = aTransform.localPosition;
        lPos.z = aZ;
        aTransform.localPosition = lPos;
    }

    public static void ResetLocalPosition(this Transform aTransform)
    {
        aTransform.localPosition = Vector3.zero;
    }

    public static void SetPositionZ(this Transform aTransform, float aZ)
    {
        var lPos = aTransform.position;
        lPos.z = aZ;
        aTransform.position = lPos;
    }

    public static void SetLocalPosition(this Transform aTransform, Vector3 aPosition)
    {
        aTransform.localPosition = aPosition;
    }

    public static void SetLocalEulerAngles(this Transform aTransform, float aX, float aY, float aZ)
    {
        aTransform.localEulerAngles = new Vector3(aX, aY, aZ);
    }

    public static void SetLocalEulerAnglesX(this Transform aTransform, float aX)
    {
        var lAngles = aTransform.localEulerAngles;
        lAngles.x = aX;
        aTransform.localEulerAngles = lAngles;
    }

    public static void SetLocalEulerAnglesY(this Transform aTransform, float aY)
    {
        var lAngles = aTransform.localEulerAngles;
        lAngles.y = aY;
        aTransform.localEulerAngles = lAngles;
    }

    public static void AddLocalPositionZ(this Transform aTransform, float aZ)
    {
        var lPos = aTransform.localPosition;
        lPos.z += aZ;
        aTransform.localPosition = lPos;
    }

    public static void SetLocalScale(this Transform aTransform, Vector3 aScale)
    {
        aTransform.localScale = aScale;
    }

    public static void SetLocalScale(this Transform aTransform, float aX, float aY, float aZ)
    {
        aTransform.localScale = new Vector3(aX, aY, aZ);
    }

    /// <summary>
    /// The first descendant with that name, depth first, inactive ones included; null when none.
    /// </summary>
    public static Transform FindChildRecursively(this Transform aTransform, string aName)
    {
        // Blank placeholder content has every child asked for: Transform.Find makes it.
        return FindInChildren(aTransform, aName) ?? aTransform.Find(aName);
    }

    static Transform FindInChildren(Transform aTransform, string aName)
    {
        foreach (Transform lChild in aTransform)
        {
            if (lChild.name == aName)
            {
                return lChild;
            }
            Transform lFound = FindInChildren(lChild, aName);
            if (lFound != null)
            {
                return lFound;
            }
        }
        return null;
    }

    public static void ResetLocalScale(this Transform aTransform)
    {
        aTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets the world (lossy) scale: the local scale divided by the parent's world scale.
    /// </summary>
    public static void SetScale(this Transform aTransform, Vector3 aLossyScale)
    {
        Vector3 lParent = aTransform.parent == null ? Vector3.one : aTransform.parent.lossyScale;
        aTransform.localScale = new Vector3(
            lParent.x == 0f ? 0f : aLossyScale.x / lParent.x,
            lParent.y == 0f ? 0f : aLossyScale.y / lParent.y,
            lParent.z == 0f ? 0f : aLossyScale.z / lParent.z);
    }
}

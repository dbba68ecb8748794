using UnityEngine;

public static class Vector2Extension
{
    /// <summary>
    /// x and y kept, z 0.
    /// </summary>
    public static Vector3 ToVector3XY(this Vector2 aVec)
    {
        return new Vector3(aVec.x, aVec.y, 0f);
    }
}

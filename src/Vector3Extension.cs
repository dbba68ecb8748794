/*
 * Vector3 helpers: scaling by a float, and dropping z to give a Vector2.
 */
using UnityEngine;

public static class Vector3Extension
{
    public static Vector3 Multiply(this Vector3 aVec, float aRate)
    {
        return aVec * aRate;
    }

    public static Vector2 ToVector2XY(this Vector3 aVec)
    {
        return new Vector2(aVec.x, aVec.y);
    }
}

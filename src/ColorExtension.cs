using UnityEngine;

public static class ColorExtension
{
    /// <summary>
    /// The same color with alpha aAlpha.
    /// </summary>
    public static Color GetAlphaApplied(this Color aColor, float aAlpha)
    {
        return new Color(aColor.r, aColor.g, aColor.b, aAlpha);
    }
}

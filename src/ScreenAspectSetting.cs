using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// How the scene's canvas fits screens of another aspect.
/// </summary>
public static class ScreenAspectSetting
{
    /// <summary>
    /// true: the canvas grows to keep all of the reference size on screen (Expand); false: it
    /// matches width or height.
    /// </summary>
    public static void ChageCanvasScaleExpand(bool aExpand)
    {
        var scaler = (CanvasScaler)Object.FindObjectOfType(typeof(CanvasScaler));
        if (scaler != null)
        {
            scaler.screenMatchMode = aExpand ? CanvasScaler.ScreenMatchMode.Expand : CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        }
    }
}

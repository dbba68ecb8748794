using DG.Tweening;
using UnityEngine.UI;

public static class ImageExtension
{
    /// <summary>
    /// Fades the image out and in again, over and over, until its tweens are killed.
    /// </summary>
    public static void SetBlink(this Image aImage)
    {
        aImage.DOKill();
        aImage.DOFade(0.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Blinks between the alphas aFrom and aTo, over and over, until its tweens are killed.
    /// </summary>
    public static void SetBlink(this Image aImage, float aFrom, float aTo)
    {
        aImage.DOKill();
        aImage.SetAlpha(aFrom);
        aImage.DOFade(aTo, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
}

/*
 * Adds a chainable extension that replaces an Image's alpha and keeps its red, green and blue
 * channels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class GameObjectEx
{
    public static Image SetAlpha(this Image img,float alpha)
    {
        img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
        return img;
    }
}

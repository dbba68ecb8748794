/*
 * Casts a component's transform to RectTransform; null for a plain Transform.
 */
using UnityEngine;

public static class ComponentExtension
{
    public static RectTransform rectTransform(this Component aComponent)
    {
        return aComponent.transform as RectTransform;
    }
}

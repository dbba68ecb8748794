/*
 * Sizes a RectTransform to a fraction of its parent's size, with each axis scaled by a rate
 * between 0.9 and 1.0. Example: a 1000 by 500 parent with rates 0.95 and 0.9 gives 950 by 450.
 */
using UnityEngine;

public class ComicProduction_Mask : MonoBehaviour
{
    [SerializeField, Range(0.9f, 1.0f)]
    private float m_maskRateX;

    [SerializeField, Range(0.9f, 1.0f)]
    private float m_maskRateY;

    [Button("SetMaskSize")]

    public int setMaskSize;

    public void SetMaskSize()
    {
        RectTransform parentRectTransform = transform.parent.GetComponent<RectTransform>();

        RectTransform rectTransform = GetComponent<RectTransform>();

        rectTransform.sizeDelta = new Vector2(parentRectTransform.sizeDelta.x * m_maskRateX, parentRectTransform.sizeDelta.y * m_maskRateY);
    }
}

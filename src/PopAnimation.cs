/*
 * When enabled, grows the RectTransform to full scale over 0.2 seconds; when disabled, sets its
 * scale to zero.
 */
using DG.Tweening;
using UnityEngine;

public class PopAnimation : MonoBehaviour {

    private void OnDisable()
    {
        this.GetComponent<RectTransform>().DOScale(0.0f, 0.0f);
    }
    void OnEnable()
    {
        this.GetComponent<RectTransform>().DOScale(1.0f, 0.2f).SetEase(Ease.OutQuart);
    }
}

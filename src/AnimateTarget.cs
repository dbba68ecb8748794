using DG.Tweening;
using UnityEngine;

/// <summary>
/// The bobbing marker on the tower's target floor.
/// </summary>
public class AnimateTarget : MonoBehaviour
{
    void OnEnable()
    {
        transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void EndAnimate()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
}

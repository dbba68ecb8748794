/*
 * Logs once when the animator's current state on layer 0 reaches the end of its first play
 * (normalized time 1.0). Take(1) ends the subscription after that.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class TesTes : MonoBehaviour
{

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Image[] image;

    void Awake()
    {
        animator.ObserveEveryValueChanged(x => x.GetCurrentAnimatorStateInfo(0).normalizedTime)
        .Where(x => x >= 1.0f)
        .Take(1)
        .Subscribe(_ =>
        {
            Debug.Log("終わったよ");
        });
            
    }
}

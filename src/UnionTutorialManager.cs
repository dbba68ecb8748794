/*
 * Holds tutorial target rects and a reactive phase starting at -1.
 */
using UniRx;
using UnityEngine;

public class UnionTutorialManager : MonoBehaviour
{
    public RectTransform[] rects;

    private ReactiveProperty<int> phase = new ReactiveProperty<int>(-1);

    public void TutorialAction()
    {
    }

}

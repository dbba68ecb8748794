using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cell of a SingleViewScroller: the entry it shows, and what a swipe right, a swipe left or a
/// tap on it does (its subclass sets them in Init). Its button is the tap.
/// </summary>
public class SingleViewScrollerCellView : MonoBehaviour
{
    [SerializeField]
    private Button _btnSwipe;

    protected Action _onSwipeRight;
    protected Action _onSwipeLeft;
    protected Action _onSwipeClick;

    public int _index;

    public virtual void Init(SingleViewScroller aScroller, int aIndex, object aArgument)
    {
        _index = aIndex;
        _btnSwipe.SetOnClick(null, _ =>
        {
            if (_onSwipeClick != null)
            {
                _onSwipeClick();
            }
        });
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one of its entries at a time in its cell (a banner carousel); MoveNext and MovePrevious
/// step through them, wrapping around.
/// </summary>
public class SingleViewScroller : MonoBehaviour
{
    [SerializeField]
    private SingleViewScrollerCellView _cell;

    private List<object> _datas = new List<object>();
    private int _index;

    public void Set(List<object> aDatas)
    {
        _datas = aDatas;
        _index = 0;
        Show();
    }

    public void MoveNext()
    {
        _index = _datas.Count == 0 ? 0 : (_index + 1) % _datas.Count;
        Show();
    }

    public void MovePrevious()
    {
        _index = _datas.Count == 0 ? 0 : (_index + _datas.Count - 1) % _datas.Count;
        Show();
    }

    private void Show()
    {
        if (_datas.Count > 0)
        {
            _cell.Init(this, _index, _datas[_index]);
        }
    }
}

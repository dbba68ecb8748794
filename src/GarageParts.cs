/*
 * Supplies the garage parts list to an EnhancedScroller, two parts per cell. Selection is shared
 * through each TParts' _isSelected flag. A tap in any cell clears every flag, marks the tapped
 * part, redraws focus markers in all live cells, and publishes the part on _tPartsChanged. Init
 * must run before the scroller asks for cells.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

public class GarageParts : MonoBehaviour, IEnhancedScrollerDelegate
{
	public TweenPos _partsTween;

	public Button _btnPartsChangeClose;

	public Button _btnPartsClose;

	public Text _txtPartsType;

	[SerializeField]
	private EnhancedScroller _scrollerParts;

	[SerializeField]
	private EnhancedScrollerCellView _cellViewParts;

	[SerializeField]
	private float _sizeParts = 110.0f;

	private Subject<TParts> _tPartsSubject = new Subject<TParts>();

	[HideInInspector]
	public List<TParts> _tParts = new List<TParts>();

	/// <summary>
	/// Emits each part the user selects, after the focus markers are updated.
	/// </summary>
	public IObservable<TParts> _tPartsChanged { get { return _tPartsSubject; } }

	public void Init()
	{
		_tParts = Player.Instance.Parts;

		// パーツのスクロールビューをセット
		_scrollerParts.Delegate = this;
	}

	public void Reload()
	{
		// Reloads all cells and jumps back to the start of the list.
		_scrollerParts.ReloadData(0.0f);
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		GaragePartsCellView view = scroller.GetCellView(_cellViewParts) as GaragePartsCellView;

		// パーツのインデックス
		int charaIndex = dataIndex * 2;

		List<TParts> partsData = new List<TParts> 
		{ 
            _tParts[charaIndex]
        };

        if ( _tParts.Count > charaIndex + 1 )
        {
            partsData.Add(_tParts[charaIndex+1]);
        }
        else
        {
            // An odd-length list pads the last cell with null, which the cell view hides.
            partsData.Add(null);
        }

        view.SetData(partsData);

        view._partsChange = (TParts parts) =>
        {
            // Selection is exclusive: all parts are reset to -1 before the tapped one is set to 1.
            for (int i = 0; i < _tParts.Count; i++)
            {
                _tParts[i]._isSelected = -1;
            }

            _tParts.Find(x => x.uId == parts.uId)._isSelected = 1;
            
                
            // Only cells currently under the scroll content are updated; cells created later draw
            // their focus from SetData.
            List<GaragePartsCellView> _cellList = new List<GaragePartsCellView>(scroller.ScrollRect.content.GetComponentsInChildren<GaragePartsCellView>());
            for (int i = 0; i < _cellList.Count; i++)
            {
                for (int j = 0; j < _cellList[i]._focus.Length; j++)
                {
                    if (_cellList[i]._tParts[j] != null)
                    {
                        _cellList[i]._focus[j].SetActive(_cellList[i]._tParts[j]._isSelected == 1);
                    }
                }
            }
            _tPartsSubject.OnNext(parts);
        };
		
		return view;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return _sizeParts;
	}

    public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// Rounds up so an odd last part still gets a cell: 5 parts give 2 + 1 = 3 cells.
		return _tParts.Count / 2 + (_tParts.Count % 2);
	}
}

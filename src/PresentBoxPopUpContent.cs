/*
 * Shows the first page of presents in a scroller and lets the player receive them. Load fetches
 * page 1, replaces the list, clears the selection and reloads the scroller. GetCellView then binds
 * each row's toggle to _selected by uid. Receive sends either the selected presents or the whole
 * page, then loads again.
 */
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The present box (PopUpMan.ShowPresentBox): the first page of presents as PresentNode rows with
/// their select toggles; receive takes the selected ones, receive all takes the page.
/// </summary>
public class PresentBoxPopUpContent : MonoBehaviour, IEnhancedScrollerDelegate
{
	const int PAGE_COUNT = 20;
	const float CELL_SIZE = 100f;

	[SerializeField] private EnhancedScroller _scroller;
	[SerializeField] private PresentNode _nodePrefab;
	[SerializeField] private Text _txtCount;
	[SerializeField] private Button _btnReceive;
	[SerializeField] private Button _btnReceiveAll;

	private List<PresentInfo> _presents = new List<PresentInfo>();
	private readonly HashSet<ulong> _selected = new HashSet<ulong>();

	private void Start()
	{
		_scroller.Delegate = this;
		_btnReceive.SetOnClick(null, _ => Receive(_presents.FindAll(p => _selected.Contains(p.uid))));
		_btnReceiveAll.SetOnClick(null, _ => Receive(_presents));
		Load();
	}

	private void Load()
	{
		GameApi.GetPresentInfo(1, PAGE_COUNT, (list, maxPage) =>
		{
			_presents = list;
			// The received presents leave the list, so any uids still selected would be stale.
			_selected.Clear();
			// This counts the loaded page's entries, not every present in the box.
			_txtCount.text = "全" + list.Count + "件";
			_scroller.ReloadData();
		});
	}

	private void Receive(List<PresentInfo> aList)
	{
		// An empty selection or empty page sends nothing.
		if (aList.Count == 0)
		{
			return;
		}
		// On success the page loads again, bringing up the presents still left.
		GameApi.PresentReceive(aList.ToList(), uids => Load());
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		var node = scroller.GetCellView(_nodePrefab) as PresentNode;
		PresentInfo present = _presents[dataIndex];
		// The view may be recycled, so its old handler is dropped before the toggle is set for
		// this present.
		node.OnSelect = null;
		node.toggleSelect.isOn = _selected.Contains(present.uid);
		node.SetData(present);
		node.OnSelect = isOn =>
		{
			if (isOn)
			{
				_selected.Add(present.uid);
			}
			else
			{
				_selected.Remove(present.uid);
			}
		};
		return node;
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _presents.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return CELL_SIZE;
	}
}

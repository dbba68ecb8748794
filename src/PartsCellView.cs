using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the parts list: two parts side by side. Tapping one hands its PartsCell to the
/// list's callback; the right one is hidden when the row has one part.
/// </summary>
public class PartsCellView : EnhancedScrollerCellView
{
	[SerializeField]
	private PartsCell _PartsCellL;
	[SerializeField]
	private PartsCell _PartsCellR;
	[SerializeField]
	private Button _BtnL;
	[SerializeField]
	private Button _BtnR;

	public void SetParts(TParts aTParts, TParts aMergeParts, Action<object> aOnClick)
	{
		this.SetCell(this._PartsCellL, this._BtnL, aTParts, aOnClick);
		this.SetCell(this._PartsCellR, this._BtnR, aMergeParts, aOnClick);
	}

	private void SetCell(PartsCell aCell, Button aButton, TParts aTParts, Action<object> aOnClick)
	{
		aCell.gameObject.SetActive(aTParts != null);
		aButton.gameObject.SetActive(aTParts != null);
		if (aTParts == null)
		{
			return;
		}
		aCell.SetParts(aTParts);
		if (aOnClick != null)
		{
			aButton.SetOnClick(aCell, aOnClick);
		}
	}

	/// <summary>
	/// The factory's parts recipe row: two parts asked for (their UISysMPartsRoot slots); the
	/// second slot is hidden when its part is null.
	/// </summary>
	public void SetPartsMergeRequiredParts(DB.Master.m_gear_parts aMParts, DB.Master.m_gear_parts aMParts2)
	{
		var uisysParts = GetComponentsInChildren<UISysMPartsRoot>(true);
		uisysParts[0]._data = aMParts;
		uisysParts[1].gameObject.SetActive(aMParts2 != null);
		if (aMParts2 != null)
		{
			uisysParts[1]._data = aMParts2;
		}
	}
}

/*
 * Builds the popup's sort and filter rows from SortFilterInfo lists. Each info becomes a titled
 * cell cloned from _OriCell, filled with buttons cloned from _OriBtn under its GridLayoutGroup.
 * Clicking a button writes the choice into that info's _Selected, so the caller's own objects
 * carry the result. SetSortSelection shows two strings per button and can switch between them,
 * SetFilterSelection shows one per button, and SetSortFilterSelection does either by mode in the
 * sort grid. OnEnable lets the two tabs switch which grid is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class SortFilterSelectionPopupContents : MonoBehaviour {

	public List<SortFilter2.SortFilterInfo> _SortInfoList;
	public List<SortFilter2.SortFilterInfo> _FilterInfoList;

	[SerializeField]
	public Transform _TraGridS;
	[SerializeField]
	public Transform _TraGridF;
	[SerializeField]
	GameObject	_OriBtn;
	[SerializeField]
	GameObject	_OriCell;
	[SerializeField]
	Button 		_BtnTabS;
	[SerializeField]
	Button 		_BtnTabF;

	[SerializeField]
	public GameObject _TraGridSg;
	[SerializeField]
	public GameObject _TraGridFg;

	[SerializeField]
	public GameObject _TraGridST;
	[SerializeField]
	public GameObject _TraGridFT;

	[SerializeField]
	public GameObject _TraGridSTx;
	[SerializeField]
	public GameObject _TraGridFTx;
	public int _SortFilter = 0;

    /// <summary>ソートリストをセットする</summary>
    public void SetSortSelection(List<SortFilter2.SortFilterInfo> aSortInfoList)
    {
        this._SortInfoList = aSortInfoList;
		// Greys the filter tab label, the same look the sort tab's handler in OnEnable gives it
		// while the sort grid is shown.
		_TraGridFTx.GetComponent<Text> ().color = new Color (0.5f, 0.5f, 0.5f);

        for (int idx = 0; idx < this._SortInfoList.Count; idx++)
        {
			var sortInfo = this._SortInfoList[idx];

            GameObject go = Instantiate(_OriCell);

			go.transform.SetParent(_TraGridS,false);
			go.SetActive(true);
            go.GetComponentInChildren<Text>().text = sortInfo._Title;
            string btnName = string.Empty;
            // btnList is declared inside this loop, so each cell's click handlers capture only
            // that cell's buttons.
            List<Button> btnList = new List<Button>();
			// _List holds two strings per button, at 2k and 2k+1, so six strings make three
			// buttons and an odd last string gets no button. The text set here is replaced in the
			// next loop.
			for (int idxLst = 0; idxLst < sortInfo._List.Count / 2; idxLst++)
            {
                btnName = sortInfo._List[idxLst];
				GridLayoutGroup grid = go.GetComponentInChildren<GridLayoutGroup>();
				GameObject btnClone = Instantiate(_OriBtn);
				btnClone.SetActive(true);
				btnClone.transform.SetParent(grid.transform, false);
				btnClone.GetComponentInChildren<Text>().text = btnName;
				Button btn = btnClone.GetComponentInChildren<Button>();
				btnList.Add(btn);
            }
				
			for (int idx2 = 0; idx2 < btnList.Count; idx2++) {
				string str = idx.ToString() + "," + idx2.ToString ();

				// _Selected encodes both the button and its variant: _Selected 3 highlights button
				// 1 showing _List[3], while every other button j shows _List[2*j].
				if (this._SortInfoList [idx]._Selected/2 == idx2) {
					btnList [idx2].GetComponentInChildren<Text> ().text = this._SortInfoList [idx]._List [idx2 * 2+this._SortInfoList [idx]._Selected%2];
					btnList [idx2].SetActiveColor (true);
				} else {
					var j = idx2;
					btnList [idx2].GetComponentInChildren<Text> ().text =this._SortInfoList [idx]._List[j*2];
					btnList [idx2].SetActiveColor (false);
				}


				// Each button gets its "cell,button" string, and the handler parses the two
				// indices back out of its argument.
				btnList[idx2].SetOnClick (str, (a) => {
					var id = ((string)a).Split(new char[] { ',' });
					int id1 = ((string)a).Split(new char[] { ',' })[0].ToInt();
					int id2 = ((string)a).Split(new char[] { ',' })[1].ToInt();

					// _Selected becomes the _List index of the string the button currently shows:
					// the first match if strings repeat, and -1 if none matches.
					this._SortInfoList[id1]._Selected =this._SortInfoList[id1]._List.FindIndex((b)=>{
						return b == btnList[id2].GetComponentInChildren<Text>().text;
					});
					// A white button graphic flips the parity, switching to the other string of
					// the pair: text at index 4 yields 4 then 5, and text at index 5 yields 4.
					if (btnList [id2].targetGraphic.color == Color.white) {
						if (this._SortInfoList [id1]._Selected % 2 == 0) {
							this._SortInfoList [id1]._Selected=this._SortInfoList [id1]._Selected+1;
						}else{
							this._SortInfoList [id1]._Selected=this._SortInfoList [id1]._Selected-1;
						}
					}
						btnList [id2].GetComponentInChildren<Text> ().text = this._SortInfoList [id1]._strSelected;

					// All of this cell's buttons are reset and only the clicked one is marked, so
					// one choice per cell stays highlighted.
					for (int i = 0; i < btnList.Count; i++) {
						btnList [i].SetActiveColor (false);
					}
					btnList[id2].SetActiveColor(true, true);
				}, false);
			}
        }
    }

    /// <summary>フィルターリストをセットする</summary>
    public void SetFilterSelection(List<SortFilter2.SortFilterInfo> aFilterInfoList)
    {
        this._FilterInfoList = aFilterInfoList;

        for (int idx = 0; idx < this._FilterInfoList.Count; idx++)
        {
            var filterInfo = this._FilterInfoList[idx];

            GameObject go = Instantiate(_OriCell);
			go.transform.SetParent(_TraGridF,false);
			go.SetActive(true);
			go.GetComponentInChildren<Text>().text = filterInfo._Title;
            string btnName = string.Empty;
            List<Button> btnList = new List<Button>();
			for (int idxLst = 0; idxLst < filterInfo._List.Count; idxLst++)
            {
                btnName = filterInfo._List[idxLst];
                GridLayoutGroup grid = go.GetComponentInChildren<GridLayoutGroup>();
                GameObject btnClone = Instantiate(_OriBtn);
                btnClone.SetActive(true);
                btnClone.transform.SetParent(grid.transform, false);
				btnClone.GetComponentInChildren<Text>().text = btnName;
				Button btn = btnClone.GetComponentInChildren<Button>();
				btnList.Add(btn);

				// Unlike the sort rows, each filter string gets its own button. The selected one
				// is disabled as well as marked, so it cannot be clicked again until another
				// choice re-enables it.
				btn.enabled = true;
				btn.SetActiveColor(false);
				if (filterInfo._Selected == idxLst) {
					btn.enabled = false;
					btn.SetActiveColor (true);
				}

            }
            for (int idx2 = 0; idx2 < btnList.Count; idx2++)
            {
                string str = idx.ToString() + "," + idx2.ToString();
                btnList[idx2].SetOnClick(str, (a) =>
                {
                    var id = ((string)a).Split(new char[] { ',' });
					int id1 = ((string)a).Split(new char[] { ',' })[0].ToInt();
					int id2 = ((string)a).Split(new char[] { ',' })[1].ToInt();

					for (int i = 0; i < btnList.Count; i++) {
						btnList [i].enabled = true;
						btnList [i].SetActiveColor (false);
					}

					btnList[id2].enabled = false;
					btnList [id2].SetActiveColor (true, true);
					// Storing the button index writes the choice straight into the SortFilterInfo
					// object the caller passed in the list.
					this._FilterInfoList[id1]._Selected = id2;
                }, false);
            }
        }
    }

	public void SetSortFilterSelection(List<SortFilter2.SortFilterInfo> aSortFilterInfoList, SortFilter2.Mode aMode)
	{
		List<SortFilter2.SortFilterInfo> sortFilterInfoList = null;

		// Only sort and filter select a list; any other mode leaves sortFilterInfoList null and
		// the Count read below throws.
		switch (aMode) {
		case SortFilter2.Mode.sort:
			this._SortInfoList = aSortFilterInfoList;
			sortFilterInfoList = this._SortInfoList;
			break;
		case SortFilter2.Mode.filter:
			this._FilterInfoList = aSortFilterInfoList;
			sortFilterInfoList = this._FilterInfoList;
			break;
		}

		for (int idx = 0; idx < sortFilterInfoList.Count; idx++) {
			var sortFilterInfo = sortFilterInfoList[idx];

			GameObject go = Instantiate(_OriCell);
			// Rows of either mode go under _TraGridS, and a title gets the extra note only when
			// the info's own _Mode is sort.
			go.transform.SetParent(_TraGridS,false);
			go.SetActive(true);

			string modeString = string.Empty;
			switch (sortFilterInfo._Mode) {
			case SortFilter2.Mode.sort:
				modeString = "（再選択で昇順、降順を切り替え）";
				break;

			case SortFilter2.Mode.filter:
				break;

			}
			go.GetComponentInChildren<Text>().text = sortFilterInfo._Title + modeString;

			string btnName = string.Empty;
			List<Button> btnList = new List<Button>();
			for (int idxLst = 0; idxLst < sortFilterInfo._List.Count; idxLst++) {
				btnName = sortFilterInfo._List[idxLst];
				GridLayoutGroup grid = go.GetComponentInChildren<GridLayoutGroup>();
				GameObject btnClone = Instantiate(_OriBtn);
				btnClone.SetActive(true);
				btnClone.transform.SetParent(grid.transform, false);
				btnClone.GetComponentInChildren<Text>().text = btnName;
				Button btn = btnClone.GetComponentInChildren<Button>();
				btnList.Add(btn);

				// The colour flags here are the reverse of SetFilterSelection: unselected buttons
				// get true, and the selected one gets false and is disabled.
				btn.SetActiveColor(true);
				if (sortFilterInfo._Selected == idxLst) {
					btn.SetActiveColor (false);
					btn.enabled = false;
				}
			}
			for (int idx2 = 0; idx2 < btnList.Count; idx2++)
			{
				string str = idx.ToString() + "," + idx2.ToString();
				btnList[idx2].SetOnClick(str, (a) =>
					{
						var id = ((string)a).Split(new char[] { ',' });
						int id1 = ((string)a).Split(new char[] { ',' })[0].ToInt();
						int id2 = ((string)a).Split(new char[] { ',' })[1].ToInt();

						for (int i = 0; i < btnList.Count; i++) {
							btnList [i].enabled = true;
							btnList [i].SetActiveColor(true, true);
						}

						btnList[id2].enabled = false;
						btnList [id2].SetActiveColor (false, true);
						sortFilterInfoList[id1]._Selected = id2;
					}, false);
			}
		}
	}

	void OnEnable()
	{
		// Each tab shows its own grid, hides the other, and greys the other tab's image and label.
		_BtnTabF.SetOnClick(null,(_)=>{
			_TraGridSg.gameObject.SetActive (false);
			_TraGridFg.gameObject.SetActive (true);
			_TraGridST.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
			// 255 / 255 without an f is integer division equal to 1, so this colour is white like
			// the sort tab's in the other handler.
			_TraGridFT.GetComponent<Image> ().color = new Color (255 / 255f, 255 / 255f, 255 / 255);
			_TraGridSTx.GetComponent<Text> ().color = new Color (0.5f, 0.5f, 0.5f);
			_TraGridFTx.GetComponent<Text> ().color = new Color (255 / 255f, 255 / 255f, 255 / 255);
		},false);
		_BtnTabS.SetOnClick(null,(_)=>{
				_TraGridSg.gameObject.SetActive (true);
				_TraGridFg.gameObject.SetActive (false);
				_TraGridST.GetComponent<Image> ().color = new Color (255 / 255f, 255 / 255f, 255 / 255);
				_TraGridFT.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
			_TraGridSTx.GetComponent<Text> ().color = new Color (255 / 255f, 255 / 255f, 255 / 255);
			_TraGridFTx.GetComponent<Text> ().color = new Color (0.5f, 0.5f, 0.5f);
		},false);
	}
}

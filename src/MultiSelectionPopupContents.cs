/*
 * Fills a popup with one toggle per given option and returns the chosen option indices.
 * SetMultiSelection adds close and confirm buttons to the popup and clones the template under the
 * grid for each string. On confirm, it collects the indices of toggles that are on and passes them
 * to the caller.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MultiSelectionPopupContents : MonoBehaviour
{
    /// <summary>
    /// Toggle i is reported as index i, so the indices match aSelectionArr only when this list is
    /// empty before SetMultiSelection adds to it.
    /// </summary>
    public List<Toggle> _TglList;

    /// <summary>
    /// Template cloned once per option; it needs a Text and a Toggle on itself or its children, and
    /// each clone is activated.
    /// </summary>
    public GameObject _Ori;

    public Transform _TraGrid;

    private List<int> _Selected = new List<int>();

    public void SetMultiSelection(CommonPopUp aPopup, string[] aSelectionArr, System.Action<int[]> aOnClickOk)
    {
        // アクション・ボタンを押した時の動作
        aPopup.AddButton(PopUpBase.PopUpButtonType.Close, delegate
        {
            aPopup.Close(0.2f);
        }, "閉じる", true);

        aPopup.AddButton(PopUpBase.PopUpButtonType.Yes, delegate
        {
            for (var i = 0; i < _TglList.Count; i++)
            {
                if (_TglList[i].isOn)
                {
                    _Selected.Add(i);
                }
            }
            // Indices are passed in ascending order, then the popup closes.
            aOnClickOk(_Selected.ToArray());
            aPopup.Close(0.2f);
        }, "変更", true);
        
        for(var i = 0; i < aSelectionArr.Length; i++)
        {
            var newObj = Instantiate<GameObject>(_Ori);
            newObj.transform.SetParent(_TraGrid);
            newObj.transform.ResetLocalTransform();
            newObj.GetComponentInChildren<Text>().text = aSelectionArr[i];
            newObj.SetActive(true);
            _TglList.Add(newObj.GetComponentInChildren<Toggle>());
        }
    }
}

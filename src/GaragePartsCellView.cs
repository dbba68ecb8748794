/*
 * Cell view showing up to two parts, each with its own root, button and focus marker. SetData
 * hides empty slots, marks equipped parts, and routes button taps to _partsChange.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class GaragePartsCellView : EnhancedScrollerCellView
{
    public delegate void PartsChange(TParts parts);

    /// <summary>
    /// Indexed in step with _btnParts and the parts list; GarageParts also toggles these from
    /// _isSelected.
    /// </summary>
    public GameObject[] _focus;

    [SerializeField]
    private Button[] _btnParts;
    private UISysTPartsRoot[] _tPartsRoot;
    public PartsChange _partsChange;
    [HideInInspector]
    public List<TParts> _tParts;

    /// <summary>
    /// セルにパーツデータをセットする
    /// </summary>
    public void SetData(List<TParts> parts)
    {
        bool is_selected_parts = true;

        _tParts = parts;
        _tPartsRoot = GetComponentsInChildren<UISysTPartsRoot>(true);

        for (int i = 0; i < parts.Count; i++)
        {
            _tPartsRoot[i].gameObject.SetActive(parts[i] != null);
            // Focus first reflects equipped state; null slots have both the part and its focus
            // hidden.
            _focus[i].SetActive(parts[i] != null && parts[i]._isEquipped == is_selected_parts);
            if (parts[i] == null)
            {
                continue;
            }
            _tPartsRoot[i]._data = parts[i];
            // The slot index is passed as the click argument, so the handler resolves the part
            // that was in that slot when SetData ran.
            _btnParts[i].SetOnClick(i, (object a) =>
            {
                _partsChange(parts[(int)a]);
            });
        }
    }
}

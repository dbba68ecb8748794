using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sort and filter choices of a list: one SortFilterInfo per choice group, and the chosen
/// index of each sort group and each filter group.
/// </summary>
public class SortFilter2 : MonoBehaviour
{
    public enum Mode
    {
        sort,
        filter,
    }

    /// <summary>
    /// One group: its title, the option labels and the chosen one. A sort group holds two labels
    /// per option (one per direction).
    /// </summary>
    public class SortFilterInfo
    {
        public Mode _Mode;
        public string _Title = string.Empty;
        public List<string> _List = new List<string>();
        public int _Selected;

        public string _strSelected
        {
            get { return _List[_Selected]; }
        }
    }

    public List<int> _SortList = new List<int>();
    public List<int> _FilterList = new List<int>();

    /// <summary>
    /// Opens the choice of a group and then of its option.
    /// </summary>
    public Button _BtnSortFilter;

    string _Key;
    List<SortFilterInfo> _InfoList = new List<SortFilterInfo>();
    Action<List<int>, List<int>> _OnChange;

    /// <summary>
    /// Sets the groups of the list saved under aKey, takes back the choices saved for it and hands
    /// them on to aOnChange at once and after each new choice. aPos is where the choice opens.
    /// </summary>
    public void Init(string aKey, List<SortFilterInfo> aInfoList, Action<List<int>, List<int>> aOnChange, Vector3 aPos = default(Vector3))
    {
        _Key = aKey;
        _InfoList = aInfoList;
        _OnChange = aOnChange;
        for (int i = 0; i < _InfoList.Count; i++)
        {
            int lSaved = PlayerPrefs.GetInt(SaveKey(i), 0);
            _InfoList[i]._Selected = lSaved < _InfoList[i]._List.Count ? lSaved : 0;
        }
        _BtnSortFilter.SetOnClick(null, _ => ShowChoice());
        Apply();
    }

    string SaveKey(int aGroup)
    {
        return "SortFilter2_" + _Key + "_" + aGroup;
    }

    void ShowChoice()
    {
        var lTitles = _InfoList.ConvertAll(a => a._Title.Trim('-', ' ', '　') + ": " + a._strSelected).ToArray();
        SingletonBehaviour<PopUpMan>.i.ShowSingleSelection("並び替え・絞り込み", lTitles, lGroup =>
        {
            var lInfo = _InfoList[lGroup];
            SingletonBehaviour<PopUpMan>.i.ShowSingleSelection(lTitles[lGroup], lInfo._List.ToArray(), lIndex => Select(lGroup, lIndex), lInfo._Selected);
        }, -1);
    }

    /// <summary>
    /// Chooses option aIndex of group aGroup, saves it and hands the choices on.
    /// </summary>
    public void Select(int aGroup, int aIndex)
    {
        _InfoList[aGroup]._Selected = aIndex;
        PlayerPrefs.SetInt(SaveKey(aGroup), aIndex);
        PlayerPrefs.Save();
        Apply();
    }

    void Apply()
    {
        _SortList = _InfoList.FindAll(a => a._Mode == Mode.sort).ConvertAll(a => a._Selected);
        _FilterList = _InfoList.FindAll(a => a._Mode == Mode.filter).ConvertAll(a => a._Selected);
        if (_OnChange != null)
        {
            _OnChange(_SortList, _FilterList);
        }
    }
}

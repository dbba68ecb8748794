using System.Collections.Generic;
using UnityEngine;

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
}

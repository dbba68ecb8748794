using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One part slot of a gear (its type): the part set in it, shown through the master part root.
/// nextVer is the variation the version button shows.
/// </summary>
public class PartsCell : MonoBehaviour
{
    public Def.Enum.PartsType _partsType;

    public TParts _tParts;

    public UISysMPartsRoot _MPartsRoot;

    public int nextVer;

    [SerializeField]
    private Text _TxtName;

    /// <summary>
    /// A null part leaves the slot empty.
    /// </summary>
    public void SetParts(TParts aTParts)
    {
        _tParts = aTParts;
        nextVer = 0;
        _MPartsRoot._data = aTParts != null ? aTParts._mParts : null;
        _TxtName.text = aTParts != null ? aTParts._mParts._partsTypeName + " Lv" + (aTParts.Spec - aTParts._mParts._evaluation) : "未選択";
    }
}

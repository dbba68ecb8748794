/*
 * Shows a facility upgrade's name and description in two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUpgradePopupContents : MonoBehaviour
{
    public Text _Name;
    public Text _Description;

    public void SetContents(string aName, string aDescription)
    {
        _Name.text = aName;
        _Description.text = aDescription;
    }
}

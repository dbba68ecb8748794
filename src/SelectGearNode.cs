/*
 * Holds a label plus the button number, id and name of one gear entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGearNode : MonoBehaviour
{
    [SerializeField]
    public Text nameText;

    public int buttonNum = -1;
    public int id = -1;
    public string name = string.Empty;
}

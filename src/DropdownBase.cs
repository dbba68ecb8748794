using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dropdown of texts: Init sets its options, and OnValueChanged gives the text of each option
/// chosen.
/// </summary>
public class DropdownBase : MonoBehaviour
{
    [SerializeField]
    Dropdown _dropdown;

    public Subject<string> OnValueChanged = new Subject<string>();

    public DropdownBase Init(List<string> aOptions)
    {
        _dropdown.ClearOptions();
        _dropdown.AddOptions(aOptions);
        _dropdown.onValueChanged.AddListener(index => OnValueChanged.OnNext(_dropdown.options[index].text));
        return this;
    }
}

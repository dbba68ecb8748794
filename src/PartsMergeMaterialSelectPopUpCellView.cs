using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// One row (up to four toggles) of the merge's material select popup.
/// </summary>
public class PartsMergeMaterialSelectPopUpCellView : EnhancedScrollerCellView
{
    public MaterialToggleButton[] buttons;

    public void SetData(List<MaterialToggleButton.Data> aLine, Action<MaterialToggleButton.Data> aOnChange)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(i < aLine.Count);
            if (i < aLine.Count)
            {
                buttons[i].SetData(aLine[i], aOnChange);
            }
        }
    }
}

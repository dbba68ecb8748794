using EnhancedUI.EnhancedScroller;

/// <summary>
/// A gear's cell in the gear list. tutorialflag is set while the gear tutorial runs.
/// </summary>
public class GearCellView : EnhancedScrollerCellView
{
    public static bool tutorialflag;
}

using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

/// <summary>
/// A row of the bot's message list.
/// </summary>
public class BotMsg : EnhancedScrollerCellView
{
    public Text txt;
}

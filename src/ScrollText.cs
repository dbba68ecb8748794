using UnityEngine;

/// <summary>
/// A text that scrolls when it is longer than its frame; textFlag asks the scrolling texts to start
/// again from the beginning (set when the quest detail opens).
/// </summary>
public class ScrollText : MonoBehaviour
{
    public static bool textFlag;
}

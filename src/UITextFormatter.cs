using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the Text on this object the game's font.
/// </summary>
public class UITextFormatter : MonoBehaviour
{
    const string FONT_PATH = "Font/GameFont";

    /// <summary>
    /// The text style a label is given (the font's colour and size set).
    /// </summary>
    public enum Format
    {
        txt_label_clear_white_ss,
        num_white_s,
    }

    public Format _Format;

    public void Apply()
    {
        GetComponent<Text>().font = Resources.Load<Font>(FONT_PATH);
    }
}

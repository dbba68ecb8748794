/*
 * Shows the user's guild points, optionally with a label in front.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 連合のポイントを表示するクラス
/// ラベルを表示するかしないかを選べる
/// </summary>
public class UISysTUserGuildPoint : UISysTUserBase
{
    public bool showLabel = true;
    private StringBuilder _Sb = new StringBuilder();
    public UISysTUserGuildPoint() : base() { }

    public override void UpdateUI()
    {
        // Zero is written as a bare "0" and returns before the label step, so zero never carries
        // the label, even when showLabel is true.
        if (_data.guild_point == 0)
        {
            _text.text = "0";
            return;
        }

        _text.text = _data.guild_point.ToString();

        // The number already written to the text field is read back as the part to prefix.
        if (showLabel)
        {
            _Sb.Length = 0;
            _text.text = _Sb.Append("連合Pt : ").Append(_text.text).ToString();
        }
    }
}

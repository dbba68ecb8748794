/*
 * Shows the user id, prefixed with a label by default.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// ユーザーIDを表示するクラス
/// </summary>
public class UISysTUserId : UISysTUserBase
{
    public bool showLabel = true;
    private StringBuilder _Sb = new StringBuilder();
    public UISysTUserId() : base() { }

    public override void UpdateUI()
    {
        // The number is written first, then read back from the text field as the part to prefix.
        _text.text = _data.uid.ToString();

        if (showLabel)
        {
            _Sb.Length = 0;
            _text.text = _Sb.Append("USER_ID : ").Append(_text.text).ToString();
        }
    }
}

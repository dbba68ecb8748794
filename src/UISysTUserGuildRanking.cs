/*
 * Shows the user's rank, with a suffix when _showLabel is set. A rank of zero or below shows an
 * out-of-ranking string instead.
 */
using System.Text;
using UnityEngine.UI;

public class UISysTUserGuildRanking : UISysTUserBase
{
    public bool _showLabel;
    StringBuilder _Sb = new StringBuilder();
    public UISysTUserGuildRanking() : base() { }

    public override void UpdateUI()
    {
        // For example, rank 3 shows "3位" with the label and "3" without it.
        if (_data.user_rank > 0)
        {
            if (_showLabel)
            {
                _Sb.Length = 0;
                _text.text = _Sb.Append(_data.user_rank).Append("位").ToString();
            }
            else
            {
                _text.text = _data.user_rank.ToString();
            }
        }
        else
        {
            _text.text = "ランキング圏外";
        }
    }
}

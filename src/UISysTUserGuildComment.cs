/*
 * Shows the comment of the user's guild, optionally prefixed by a label.
 */
using System.Text;
using UnityEngine.UI;

/// <summary>
/// 所属連合のコメント
/// Labelで「連合コメント : 」を表示するかどうかもつける
/// </summary>
public class UISysTUserGuildComment : UISysTUserBase
{
	public bool _ShowLabel = false;
	string label = string.Empty;
	StringBuilder _Sb = new StringBuilder();
	public UISysTUserGuildComment() : base() { }

	public override void UpdateUI()
	{
		// With no guild the method returns early, and the text field keeps whatever it showed
		// before.
		if (_data.Guild == null)
		{
			return;
		}
		label = string.Empty;
		if (_ShowLabel)
		{
			label = "連合コメント : ";
		}
		_Sb.Length = 0;
		_text.text = _Sb.Append(label).Append(_data.Guild.comment).ToString();
	}
}

/*
 * Shows the guild name, or a fixed unaffiliated string when the user has no guild. The label
 * prefix is optional in both cases.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 所属連合の名前
/// </summary>
public class UISysTUserGuildName : UISysTUserBase
{
	public bool _ShowLabel = false;
	string label = string.Empty;
	StringBuilder _Sb = new StringBuilder();
	public UISysTUserGuildName() : base() { }

	public override void UpdateUI()
	{
		// The label is reset on each update, so turning _ShowLabel off takes effect on the next
		// call.
		label = string.Empty;
		if (_data.Guild == null)
		{
			if (_ShowLabel)
			{
				label = "所属連合 : ";
			}
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append("未所属").ToString();
		}
		else
		{
			if (_ShowLabel)
			{
				label = "所属連合 : ";
			}
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append(_data.Guild.name).ToString();
		}
	}
}

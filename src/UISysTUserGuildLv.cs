/*
 * Shows the guild level; with no guild the previous text stays unchanged.
 */
using UnityEngine.UI;

public class UISysTUserGuildLv : UISysTUserBase
{
	public UISysTUserGuildLv() : base() { }

	public override void UpdateUI()
	{
		if (_data.Guild == null)
		{
			return;
		}

		_text.text = _data.Guild.lv.ToString();
	}
}

/*
 * Shows the display name of the user's guild role, or empty text when the user has no guild.
 */
using UnityEngine.UI;

public class UISysTUserGuildRole : UISysTUserBase
{
	string role = string.Empty;
	public UISysTUserGuildRole() : base() { }

	public override void UpdateUI()
	{
		role = string.Empty;
		if (_data.Guild != null)
		{
			role = EnumExtension.DisplayName(_data._guildRole);
		}

		_text.text = role;
	}
}

public class UISysTUserUGuildPoint : UISysTUserBase
{
    public UISysTUserUGuildPoint() : base() { }

    public override void UpdateUI()
    {
        // Shows the user's own guild point value as plain text.
        _text.text = _data.user_guild_point.ToString();
    }
}

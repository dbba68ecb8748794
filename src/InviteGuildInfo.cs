/// <summary>
/// A guild's invitation to the player, with its message.
/// </summary>
public class InviteGuildInfo
{
    public GameApi.TGuildDetail guild;
    public string message = string.Empty;
}

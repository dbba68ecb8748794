/// <summary>
/// A widget showing part of a guild's details (GameApi.TGuildDetail).
/// </summary>
public abstract class UISysTGuildDetailBase : UISysBase<GameApi.TGuildDetail>
{
}

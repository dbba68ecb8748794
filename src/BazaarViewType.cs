/// <summary>
/// What a bazaar list shows (the view_type of GameApi.BazaarList).
/// </summary>
public enum BazaarViewType
{
    PARTS = 1,
}

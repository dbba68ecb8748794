/// <summary>
/// Where the bazaar screen is: the back button of BazaarScenePresenter acts on it.
/// </summary>
public enum ScreenType
{
    Top,
    BazaarList,
    SelectParts,
    SelectPartsPop,
    BuyStone,
}

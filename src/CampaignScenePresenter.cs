/// <summary>
/// The campaign list's presenter (not in the project): only the tab names that scene pushes take
/// as their argument.
/// </summary>
public class CampaignScenePresenter
{
    public enum TabState
    {
        GACHA,
    }
}

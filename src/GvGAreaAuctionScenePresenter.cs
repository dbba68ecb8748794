/// <summary>
/// The area auction and area result screen of the GvG map (scene "GvGAreaAuction").
/// </summary>
public class GvGAreaAuctionScenePresenter : SceneBehaviour
{
    public enum UIType
    {
        Auction,
        Result,
    }

    /// <summary>
    /// Opens the screen for one area; the map state is where its back button returns.
    /// </summary>
    public static void ShowGvGAreaAuction(int aAreaId, QuestMapScenePresenter.MapState aBackState, UIType aType)
    {
        KeyValueList<string, object> params_ = new KeyValueList<string, object>();
        params_["area_id"] = aAreaId;
        params_["state"] = aBackState;
        params_["type"] = aType;
        SceneMan.Push("GvGAreaAuction", params_);
    }
}

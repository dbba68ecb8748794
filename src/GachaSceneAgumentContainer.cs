/// <summary>
/// The draw performance scene's argument: whether it opens for a draw just made (a reload), and
/// the gacha drawn.
/// </summary>
public class GachaSceneAgumentContainer
{
	public bool mIsSceneReLoad;
	public GameApi.APIGachaInfo mGachaInfo;
}

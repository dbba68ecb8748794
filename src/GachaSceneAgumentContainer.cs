/// <summary>
/// The argument of a scene opened again from another: whether it reloads (the exchange store
/// going back to the gacha's draw-again; the draw performance opened for a draw just made), and
/// the gacha drawn.
/// </summary>
public class GachaSceneAgumentContainer
{
	public bool mIsSceneReLoad;
	public GameApi.APIGachaInfo mGachaInfo;
}

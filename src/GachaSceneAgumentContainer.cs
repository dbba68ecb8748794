/// <summary>
/// The argument of a scene opened again from another: whether it reloads (the exchange store
/// going back to the gacha's draw-again).
/// </summary>
public class GachaSceneAgumentContainer
{
	public bool mIsSceneReLoad;
}

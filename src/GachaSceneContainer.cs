/// <summary>
/// Holds the chosen gacha number and the name of the scene left.
/// </summary>
public class GachaSceneContainer
{
	//ガチャシーンに遷移するときに押されたガチャボタンのガチャナンバー
	public int mGachaNum;
	public string mFromSceneName;
}

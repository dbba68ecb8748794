/// <summary>
/// イベントのユーザー情報 (サーバーの答え): 合計ポイント、順位 (0以下: 圏外)、挑戦中のランキング.
/// </summary>
public class EventUserInfoData
{
    public int totalPoint;
    public int ranking;
    public int rankingId;
}

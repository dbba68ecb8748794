#region Player

/// <summary>エリア争奪戦シミュレーションのユーザー情報.</summary>
public class EventGvgSimUserInfoData : EventUserInfoData {
    /// <summary>
    /// These are plain public ints with no validation, added to the inherited user info and left at
    /// 0 until assigned.
    /// </summary>
    public int betPoint;
    public int betCount;
    public int dailyPoint;
    public int streaks;
    public int rankupId;
}
#endregion Player

/// <summary>賭け結果.</summary>
public class EventGvgSimBetResultData{
    /// <summary>合計ポイント.</summary>
    public int totalPoint;
    /// <summary>獲得または消失したポイント.</summary>
    public int betPoint;
    /// <summary>メッセージ.</summary>
    public string result_message;
    /// <summary>確率.</summary>
    public int bet_odds_percent;
}

/// <summary>バトル結果.</summary>
public class EventGvgSimBattleResultData {
    /// <summary>合計ポイント.</summary>
    public int totalPoint;
    /// <summary>獲得ポイント.</summary>
    public int getPoint;
}

/// <summary>
/// Each multiplier defaults to 1, the neutral factor, so a fresh instance changes nothing it is
/// multiplied into.
/// </summary>
public class EventGvgSimBetAmplifier {
    /// <summary>賭けたターンで倍率が変わる[倍率].</summary>
    public float betAmplifier_byTime = 1;
    /// <summary>賭けたキャラクターで倍率が変わる[倍率].</summary>
    public float betAmplifier_byChara = 1;
    /// <summary>ボーナスアタックになるキャラクターに賭けたときの倍率.</summary>
    public float bonusAmplifier_byChara = 1;
}

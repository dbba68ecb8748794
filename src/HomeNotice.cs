using UniRx;

/// <summary>
/// The home screen's badge counters (GameApi.HomeInfo sets them; reading, receiving and answering
/// lower them).
/// </summary>
public class HomeNotice
{
    public static ReactiveProperty<int> notice = new ReactiveProperty<int>(0);
    public static ReactiveProperty<int> present = new ReactiveProperty<int>(0);
    public static ReactiveProperty<int> friendRequest = new ReactiveProperty<int>(0);
    public static ReactiveProperty<int> guildInvite = new ReactiveProperty<int>(0);
    public static ReactiveProperty<int> achievementNotReceived = new ReactiveProperty<int>(0);
    /// <summary>
    /// Expeditions that have ended.
    /// </summary>
    public static ReactiveProperty<int> expedition = new ReactiveProperty<int>(0);
    public static ReactiveProperty<int> trainigCenter = new ReactiveProperty<int>(0);
}

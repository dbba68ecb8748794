/// <summary>
/// The quest result scene ("QuestBattleResult"): it opens with the battle's BattleResultData and
/// starts the result's phases (QuestBattleResult).
/// </summary>
public class QuestBattleResultScenePresenter : SceneBehaviour
{
    public QuestBattleResult _result;

    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    public override void OnLoaded(object aArgument, System.Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        _result.Init((BattleResultData)aArgument);
        _result.Phase.Value = 0;
    }
}

using UnityEngine;

/// <summary>
/// The opening cinematic's presenter (scene "OpeningProduction"). Once the scene is uncovered it
/// plays the productions of the ProductionGroup on its object, then the opening scenario in the
/// dialogue box; EndProduction (also the timeline's last event) hands on to the tutorial.
/// </summary>
public class OpeningProductionScenePresenter : SceneBehaviour
{
    public static OpeningProductionScenePresenter Instance;

    /// <summary>
    /// The scenario (m_quest_scenario.scenario_id) shown after the productions.
    /// </summary>
    [SerializeField] int _scenarioId = 100;

    bool _isEnd;

    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        base.OnDestroy();
    }

    public override void OnLoaded(object aArgument, System.Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, () =>
        {
            var group = GetComponent<ProductionGroup>();
            group.AnimationInitialize();
            group.AnimationStart();
            this.WaitUntil(() => group.m_CompleteFlg, () =>
            {
                OpeningProduction_TextBox.ShowQuestScenario(_scenarioId, EndProduction);
            });
            if (aOnFadeInDone != null)
            {
                aOnFadeInDone();
            }
        });
    }

    /// <summary>
    /// The opening is over: the first-play tutorial goes on to its next step; opened from
    /// elsewhere (the debug menu), the home opens.
    /// </summary>
    public void EndProduction()
    {
        if (_isEnd)
        {
            return;
        }
        _isEnd = true;
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.OpeningProduction)
        {
            TutorialMan.NextTutorial();
        }
        else
        {
            SceneMan.Push("HomeNew");
        }
    }
}

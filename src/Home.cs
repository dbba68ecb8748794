using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home scene's presenter. Instance is the open home, null elsewhere.
/// </summary>
public class Home : SceneBehaviour
{
    public static Home Instance;

    // The menu. Each button carries its highlight switch of _tutorial (HomeTutorialManager's field of the same name).
    [SerializeField] Button _domeButton;
    [SerializeField] Button _questButton;
    [SerializeField] Button _gachaButton;
    [SerializeField] Button _teamEditButton;
    [SerializeField] Button _friendButton;
    [SerializeField] Button _achievementButton;
    [SerializeField] Button _unionButton;
    [SerializeField] Button _guildButton;

    public HomeTutorialManager _tutorial;

    /// <summary>
    /// Set once the home's opening event (its tutorial step) has run.
    /// </summary>
    public bool _isSceneOpenEventDone;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Each opens what the game opens elsewhere for the same thing.
        _domeButton.SetOnClick(null, _ => SceneMan.Push("BaseTown"));
        _questButton.SetOnClick(null, _ => SceneMan.Push("QuestMap"));
        _gachaButton.SetOnClick(null, _ => SceneMan.Push("Gacha"));
        _teamEditButton.SetOnClick(null, _ => PopUpMan.i.GearGaragePop(0));
        _friendButton.SetOnClick(null, _ => Instantiate(Resources.Load<GameObject>("Friend/FriendPopUp")));
        _achievementButton.SetOnClick(null, _ => PopUpMan.i.ShowAchievementPopUp(0));
        _unionButton.SetOnClick(null, _ => SceneMan.Push("Union"));
        _guildButton.SetOnClick(null, _ => SceneMan.Push("Guild"));
    }

    /// <summary>
    /// Once uncovered, runs the tutorial's home step: a first-play step, or a feature-unlock
    /// tutorial running or flagged (HomeTutorialManager hands those to TutorialMan).
    /// </summary>
    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, () =>
        {
            _tutorial.TutorialAction();
            _isSceneOpenEventDone = true;
            if (aOnFadeInDone != null)
            {
                aOnFadeInDone();
            }
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Instance == this)
        {
            Instance = null;
        }
    }
}

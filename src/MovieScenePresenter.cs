using UnityEngine;

/// <summary>
/// The movie scene's presenter; i is the live one, null when no movie scene is open. No video
/// plays here: once uncovered it ends as a movie that has played, going on to the first-play
/// tutorial's next step, or back to the scene before (the debug menu's movie button).
/// </summary>
public class MovieScenePresenter : SceneBehaviour
{
    public static MovieScenePresenter i;

    public bool _isMoviePlaying;

    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    protected override void Awake()
    {
        base.Awake();
        i = this;
    }

    public override void OnLoaded(object aArgument, System.Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, () =>
        {
            if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.OpeningMovie)
            {
                TutorialMan.NextTutorial();
            }
            else
            {
                SceneMan.Pop();
            }
            if (aOnFadeInDone != null)
            {
                aOnFadeInDone();
            }
        });
    }
}

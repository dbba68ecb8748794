using System;
using UnityEngine;

/// <summary>
/// Scene "FirstGacha", the first-play draw TutorialMan opens. At step FirstGacha it draws the
/// story gacha (id 1000, the one the gacha lists leave out) and shows the draw in the
/// performance, whose end button comes back here at step FirstGachaEnd; from there the
/// tutorial goes on.
/// </summary>
public class FirstGachaScenePresenter : SceneBehaviour
{
    const int STORY_GACHA_ID = 1000;

    GameApi.APIGachaInfo m_gachaInfo;

    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);
        if (TutorialMan._firstTutorialStep != TutorialMan.FirstTutorialStep.FirstGacha)
        {
            return;
        }
        _LoadJob++;
        GameApi.GetGachaInfo(list =>
        {
            m_gachaInfo = list.Find(a => a.id == STORY_GACHA_ID);
            _LoadJobDone++;
        }, e =>
        {
            Debug.LogError("ガチャの情報取得に失敗しました。:" + e);
        });
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        if (TutorialMan._firstTutorialStep != TutorialMan.FirstTutorialStep.FirstGacha)
        {
            TutorialMan.NextTutorial();
            return;
        }
        GameApi.GachaChara(STORY_GACHA_ID, Def.Enum.GachaDrawType.MoneyDrawTen, 0, 1, viewCharaList =>
        {
            NewGachaPerformanceScenePresenter.m_argument[NewGachaPerformanceScenePresenter.VIEW_CHARA_KEY] = viewCharaList;
            NewGachaPerformanceScenePresenter.m_argument.Remove(NewGachaPerformanceScenePresenter.DRAW_BUTTON_KEY);
            TutorialMan._firstTutorialStep++;
            TutorialMan.SaveFirstTutorialStep(() =>
            {
                SceneMan.Replace("GachaPerformance", new GachaSceneAgumentContainer { mIsSceneReLoad = true, mGachaInfo = m_gachaInfo });
            });
        }, e =>
        {
            Debug.LogError(e);
        });
    }
}

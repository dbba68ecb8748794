using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// GvGロビー. Its event part (EventGVG on the same root) is checked when the lobby is pushed; the
/// lobby's state is the player's GvG-sim entry as the server answers it (not entered: the player is
/// entered, so that the bet, which waits for the match, can be placed).
/// </summary>
public class GvGLobbyScenePresenter : SceneBehaviour
{
    EventGVG eventGVG;
    int eventId;

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);

        eventGVG = GetComponent<EventGVG>();
        eventId = eventGVG.Check_Event();

        Add_LaodJob();
        GameApi.GetGvGSimurationEntryState(ret =>
        {
            if ((GvGStateType)ret["state"].ToInt() == GvGStateType.None)
            {
                GameApi.RequestGvGSimurationEntry(_ret => GameApi.GetGvGSimurationEntryState(SetState, OnError), OnError);
            }
            else
            {
                SetState(ret);
            }
        }, OnError);
    }

    void SetState(Dictionary<string, object> ret)
    {
        GetState().Value = (GvGStateType)ret["state"].ToInt();
        Add_LoadJobDone();
    }

    void OnError()
    {
        SceneMan.Push(Def.SCENE_NAME.HomeNew);
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);

        eventGVG.Show_EventUI(eventId > 0);
        if (eventId > 0)
        {
            eventGVG.Process_BetEvent();
            // The bet is taken while the battle is matched.
            GetState().Subscribe(x => eventGVG.Set_UIBtnEnabled(x == GvGStateType.EndMatching)).AddTo(this);
        }
    }
}

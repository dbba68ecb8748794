/*
 * Drives the area-battle map: it holds one GVGMapContent per area, fills each from the possession
 * array and wires its pin and guild-name buttons to match the current union cycle state. Reload
 * fetches the possession list and then the cycle from GameApi, and hands the cycle to
 * OnUpdateState, which resets every content on a state change and picks a per-state builder. Every
 * builder reads _contents by the same index as _areas, so the two must line up and _contents needs
 * at least as many entries as _areas. The auction-after builder reuses the battle layout but turns
 * the guild-name click into a countdown popup whose OK button can call Reload again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Def.Enum;

public class GVGMapMan : MonoBehaviour
{
    /// <summary>
    /// Builders pick pins by index: 0 possible, 1 bidding, 2 capture, 3 none in the auction map, 4
    /// every battle pin, so at least five entries are needed.
    /// </summary>
    [SerializeField] public Sprite[] _pinSprites;
    [SerializeField] public GameObject _prefabGVGContets;
    /// <summary>
    /// Entry i shows area i of _areas.
    /// </summary>
    [SerializeField] public List<GVGMapContent> _contents;
    /// <summary>
    /// Replaced as a whole on each successful Reload; click handlers read it at click time, so they
    /// see the latest array, not the one present when they were registered.
    /// </summary>
    [SerializeField] public GameApi.TAreaPossession[] _areas;
    [SerializeField] public Def.Enum.UnionCycleType _cycleType;
    /// <summary>
    /// Starts at the enum's default value, so a first call with that value skips the content reset.
    /// </summary>
    UnionCycleType _currentState;

    public static void ShowGvGMap()
    {
        SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.GvG);
    }

    public static void ShowResultMap()
    {
        SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.GvGResult);
    }

    /// <summary>
    /// On a new state every content is Init'ed before the builder runs; when the same state
    /// repeats, the builder just runs again over the existing contents. States outside the switch
    /// leave the map as the reset left it.
    /// </summary>
    public void OnUpdateState(UnionCycleType state)
    {
        Debug.Log("OnUpdateState:" + state);
        if (_currentState != state)
        {
            _currentState = state;
            for (int i = 0; i < _contents.Count; i++)
            {
                _contents[i].Init();
            }
        }
        //ステイト
        switch (state)
        {
            case UnionCycleType.None:
                SetDefaultMap();
                break;
            case UnionCycleType.InAuction://オークション
                SetAuctionMap();
                break;
            case UnionCycleType.InAuctionAfter://エリア争奪戦入場開始
                SetAuctionAfterMap();
                break;
            case UnionCycleType.InLobby://ロビー
            // Lobby and battle use the same layout.
            case UnionCycleType.InBattle://バトル中
                SetBattleMap();
                break;
            default:
                break;
        }
    }

    // 初期マップデータ
    public void Reload(Action onDone)
    {
        // The cycle is requested only after the possession list arrives, so OnUpdateState builds
        // from the fresh _areas. onDone runs after the map is rebuilt, or when a request fails.
        GameApi.AreaPossession((list) =>
        {
            //占有行
            _areas = list.ToArray();
            //ステート取得
            GameApi.GetGvGCycle((current) =>
            {
                _cycleType = current;
                OnUpdateState(_cycleType);
                onDone?.Invoke();
            }, onDone);
        }, onDone);
    }

    /// <summary>
    /// The loop index is given to SetOnClick and comes back as n, so each handler reads its own
    /// area instead of the shared loop variable. An owned area opens the union result for that
    /// area; an empty one shows a notice.
    /// </summary>
    public void SetDefaultMap()
    {
        for (int i = 0; i < _areas.Length; i++)
        {
            GVGMapContent contents = _contents[i];
            //ピンを非表示にする
            contents.Init();
            contents.SetInfo(_areas[i].possession_guild);
            contents._btnGuildNameArea.SetOnClick(i, (n) =>
            {
                if (_areas[(int)n].possession_guild != null)
                {
                    // The scene is pushed only from the success callback; the failure callback
                    // does nothing.
                    GameApi.UnionResult(_areas[(int)n].area_id, (ret) =>
                    {
                        SceneMan.Push("UnionResult", UnionLobby.CallType.Area);
                    },
                    () =>
                    {

                    });
                }
                else
                {
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                     "確認",
                     "このエリアはどの連合も占拠していません",
                     "OK",
                     (p) =>
                     {
                         p.Close();
                     },
                     null,
                     null,
                     false,
                     PopUpMan.ConfirmationPopupSize.SMALL
                    );
                }

            });
        }
    }

    /// <summary>
    /// Calls no Init of its own, so only OnUpdateState's reset on a state change clears earlier
    /// content. Pin sprite follows AuctionType; a type not listed gets neither info nor a pin
    /// handler.
    /// </summary>
    public void SetAuctionMap()
    {
        //ボタンにイベント登録
        for (int i = 0; i < _areas.Length; i++)
        {
            GVGMapContent contents = _contents[i];
            contents._btnGuildNameArea.SetOnClick(i, (n) =>
            {
                if (_areas[(int)n].possession_guild != null)
                {
                    // An owned area opens the Guild scene with the owning guild.
                    SceneMan.Push("Guild",_areas[(int)n].possession_guild);
                }
                else
                {
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                     "確認",
                     "このエリアはどの連合も占拠していません",
                     "OK",
                     (p) =>
                     {
                         p.Close();
                     },
                     null,
                     null,
                     false,
                     PopUpMan.ConfirmationPopupSize.SMALL
                    );
                }
            });
            switch (_areas[i].AuctionType)
            {
                case GVGAuctionType.none:
                    contents.SetInfo(_areas[i].possession_guild, _pinSprites[3]);
                    contents._btnPin.SetOnClick(i, (n) =>
                    {
                        // contents is declared inside the loop, so each closure keeps its own area
                        // and opens that area's _areaId in Auction mode.
                        GvGAreaAuctionScenePresenter.ShowGvGAreaAuction(contents._areaId,QuestMapScenePresenter.MapState.GvG, GvGAreaAuctionScenePresenter.UIType.Auction);
                    });
                    break;
                case GVGAuctionType.capture:
                    contents.SetInfo(_areas[i].possession_guild, _pinSprites[2]);
                    contents._btnPin.SetOnClick(i, (n) =>
                    {
                        GvGAreaAuctionScenePresenter.ShowGvGAreaAuction(contents._areaId, QuestMapScenePresenter.MapState.GvG, GvGAreaAuctionScenePresenter.UIType.Auction);
                    });
                    break;
                case GVGAuctionType.bidding:
                    contents.SetInfo(_areas[i].possession_guild, _pinSprites[1]);
                    contents._btnPin.SetOnClick(i, (n) =>
                    {
                         GvGAreaAuctionScenePresenter.ShowGvGAreaAuction(contents._areaId,QuestMapScenePresenter.MapState.GvG, GvGAreaAuctionScenePresenter.UIType.Auction);
                    });
                    break;
                case GVGAuctionType.possible:
                    contents.SetInfo(_areas[i].possession_guild, _pinSprites[0]);
                    contents._btnPin.SetOnClick(i, (n) =>
                    {
                        GvGAreaAuctionScenePresenter.ShowGvGAreaAuction(contents._areaId,QuestMapScenePresenter.MapState.GvG,GvGAreaAuctionScenePresenter.UIType.Auction);
                    });
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Owned areas show the owner and first investor with true; unowned ones show the first two
    /// investors with false. For an unowned area with investors [A, B, C], A and B are shown. A
    /// non-null action replaces the lobby navigation on guild-name clicks.
    /// </summary>
    public void SetBattleMap(Action action = null)
    {
        GameApi.TGuildDetail owner = null;
        GameApi.TGuildDetail challenger = null;
        // Declared outside the loop, so every iteration and every click handler writes the same
        // variables.
        GameApi.TGuildDetail Top32 = null;

        GameApi.TGuildDetail ownGuild = Player.Instance.Guild;

        for (int i = 0; i < _areas.Length; i++)
        {
            owner = _areas[i].possession_guild;

            //ピンを常時させる
            GVGMapContent contents = _contents[i];
            // Cleared before the battle pin is set, even when OnUpdateState already reset it.
            contents.Init();
            contents.SetSprite(_pinSprites[4]);

            contents._btnPin.SetOnClick(i ,(n) =>
            {
                GvGAreaAuctionScenePresenter.ShowGvGAreaAuction(contents._areaId,QuestMapScenePresenter.MapState.GvG, GvGAreaAuctionScenePresenter.UIType.Result);
            });

            if (owner != null)
            {
                if (_areas[i].investment_guilds != null)
                {
                    challenger = _areas[i].investment_guilds[0];
                }
                else
                {
                    challenger = null;
                }
                contents.SetInfo(owner, challenger, true);
            }
            else
            {
                if (_areas[i].investment_guilds != null)
                {
                    challenger = _areas[i].investment_guilds[0];
                    Top32 = _areas[i].investment_guilds[1];
                }
                else
                {
                    challenger = null;
                    Top32 = null;
                }
                contents.SetInfo(challenger, Top32, false);
            }

            //ボタンのベルト取得イベントの設定
            contents._btnGuildNameArea.SetOnClick(i, (n) =>
            {
                if (action != null)
                {
                    action?.Invoke();
                    // Returning here skips the lobby push entirely.
                    return;
                }
                int areaId = (int)n;

                owner = contents._owner;

                challenger = contents._challe;

                // The area is passed to the lobby through a static field set before the push.
                UnionLobby._areaId = contents._areaId;
                SceneMan.Push("UnionLobby");
            });
        }
    }

    /// <summary>
    /// Each guild-name click opens a popup counting down to the ready time, then lets OK reload the
    /// map.
    /// </summary>
    public void SetAuctionAfterMap()
    {
        UnionTimeManager TimePoint = new UnionTimeManager();
        UnionCycleType currentStateNO = TimePoint.GetUnionCycleType();
        // Read once when the builder runs, so every popup from this build counts toward the same
        // moment.
        DateTime targetTime = TimePoint.ReadyTime;
        CompositeDisposable dispose = null;

        SetBattleMap(() =>
        {
            var pop = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp(true);
            pop.SetTitle("確認");

            //バトル前の処理が終わり次第エリア争奪戦に移行
            dispose?.Dispose();
            dispose = null;
            dispose = new CompositeDisposable();

            // First tick fires at once, so the popup gets its text without a one-second wait.
            var timer = Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1));
            timer.Subscribe(_ =>
            {
                var diff = GameApiBase.NowServerTimeDateTime;
                if (diff < targetTime)
                {
                    // Example: target 20:00:00, now 18:30:05 gives 01:29:55; Hours leaves out
                    // whole days, so gaps over a day show only the remainder.
                    var remaind = (targetTime - diff);
                    pop.SetBody($"エリア争奪戦入場開始まであと<color=yellow>{remaind.Hours:D2}:{remaind.Minutes:D2}:{remaind.Seconds:D2}</color>後です", false);
                }
                else
                {
                    pop.SetBody($"エリア争奪戦入場開始しました！", false);
                    // Clearing dispose here is what switches the OK button from close to reload.
                    dispose.Dispose();
                    dispose = null;
                }
            }).AddTo(this).AddTo(dispose);
                
            Button closeBtn = null;
            // closeBtn is assigned first so the handler can disable the same button.
            closeBtn = pop.AddButton(PopUpBase.PopUpButtonType.Close, () =>
            {
                // While the countdown runs, OK stops it and closes the popup; once it has ended,
                // OK reloads the map and closes the popup when Reload reports done.
                if (dispose != null)
                {
                    dispose?.Dispose();
                    dispose = null;
                    pop.Close(0.2f);
                }
                else
                {
                    //ロビー状態に移行させる
                    Reload(() =>
                    {
                        pop.Close(0.2f);
                    });
                    // Disabled at once so a second press cannot start another Reload while the
                    // first is pending.
                    closeBtn.enabled = false;
                }
            }, "OK");
        });
    }
}

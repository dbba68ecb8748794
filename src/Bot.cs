/*
 * Runs an automated client that logs in with a player uid taken from the command line, makes sure
 * the master SQLite file is in place, and then polls the GvG entry state every five seconds. When
 * the state reaches InOpen, it opens a Phoenix websocket to the host the server returned, joins
 * the room channel and requests room data after the first reply. After that it parses each
 * incoming event by name. A ReactiveProperty counter sequences the phases: each new value reaches
 * the subscription in Start, which calls the matching StepN method. Every status line goes into a
 * capped list that an EnhancedScroller shows as rows, and on gvg_end the socket is closed and
 * polling resumes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using BestHTTP.WebSocket;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using UniRx;
using Debug = UnityEngine.Debug;
using GvGPlayModel;
using MasterDataBase = DB.Master.MasterDataBase;
using GameMaster = DB.Master.GameMaster;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// The scroller pulls its rows through IEnhancedScrollerDelegate, calling GetNumberOfCells,
/// GetCellViewSize and GetCellView, and all three read from msgs.
/// </summary>
public class Bot : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller m_scroller;
    public GameObject goViewport;

    public EnhancedScrollerCellView m_cellviewPrefab;
    /// <summary>
    /// Backing list for the log view. AddMsg appends to it and caps it, and GetCellView indexes it
    /// by dataIndex.
    /// </summary>
    List<string> msgs=new List<string>();
    public Text txtHost;
    public Text txtGvgID;
    public Text txtGuildId;
    public Text txtUserId;
    public Text txtEnvironment;
    public Text txtTime;
    /// <summary>
    /// Static, so other classes can read it. Start sets it once, from the first command-line
    /// argument or from the built-in default when no argument is given.
    /// </summary>
    static public ulong PlayerUid = 0;

    private PhoenixWebSocketManager webSocketManager;

    /// <summary>
    /// Phase counter. ReactiveProperty hands its current value to a new subscriber and then each
    /// changed value, so the value set before Subscribe in Start is still delivered.
    /// </summary>
    private ReactiveProperty<int> step = new ReactiveProperty<int>(0);
    private string _MasterSqliteUrlEnc = "https://admin.game.example/misc/master/download?type=enc";

    //-------------------
    GvGPlayModel.GvGPlayPhoenixReceiveMasterDataModel _masterDataModel;
    /// <summary>
    /// Makes only the first phx_reply send gvg_get_data. Nothing in this class sets it back to
    /// false, so a later reconnect does not ask for the data again.
    /// </summary>
    bool isRequestMaster = false;

    /// <summary>
    /// Holds the message and open subscriptions of the current socket. Connect disposes the old set
    /// and builds a new one, so handlers tied to an earlier manager stop firing.
    /// </summary>
    private CompositeDisposable disposables = new CompositeDisposable();
    /// <summary>
    /// GvgHost, GvgId and GuildId are filled by Step2 when the state is EndMatching or InOpen.
    /// Connect, the channel topic and SendJoinRoom then read them.
    /// </summary>
    private string GvgHost=string.Empty;
    private string GvgId= string.Empty;
    private ulong GuildId=0;

    void Start()
    {
        txtEnvironment.text = "Env : Master";

        m_scroller.Delegate = this;
        // The prefab is kept hidden as a template, and GetCellView switches on each copy it hands
        // back.
        m_cellviewPrefab.gameObject.SetActive(false);

        // Used as the uid when no command-line argument is supplied.
        string p = "973851396461";
        try
        {
            // GetCommandLineArgs puts the executable path at index 0, so the first user-supplied
            // argument is at index 1.
            string[] arguments = Environment.GetCommandLineArgs();
            if (arguments.Length > 1) p = arguments[1];
            // ulong.Parse throws on text that is not a number, is negative or overflows. The catch
            // then only logs, step stays 0, and no branch below matches, so nothing runs.
            PlayerUid = ulong.Parse(p);
            // This is set before the Subscribe below, and Step1 still starts because the
            // subscription receives the current value as soon as it is made.
            step.Value = 1;
        }
        catch (Exception)
        {
            AddMsg("パラメーターエラー");
        }

        // AddTo(this) ties the subscription to this component. Step2 never changes the counter, so
        // the chain stops at 2. Values 3 through 11 would each increment inside this callback and
        // cascade straight on to 12, which matches no branch.
        step.Subscribe((int _step) =>
        {
            Debug.Log("Step:" + _step);

            if (_step == 1) Step1(PlayerUid);
            if (_step == 2) Step2();
            if (_step == 3) Step3();

            if (_step == 4) Step4();
            if (_step == 5) Step5();
            if (_step == 6) Step6();
            if (_step == 7) Step7();

            if (_step == 8) Step8();
            if (_step == 9) Step9();
            if (_step == 10) Step10();
            if (_step == 11) Step11();

        }).AddTo(this);


        // Moves the scroller's Container under its Viewport child, but only when a Viewport
        // exists.
        Transform c = m_scroller.transform.Find("Container");
        Transform view = m_scroller.transform.Find("Viewport");

        if (view != null)
        {
            c.SetParent(view);
        }


    }


    // This function returns your cell view to the scroller.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {

        // The scroller hands back a recycled or new copy of the prefab, which is expected to carry
        // a BotMsg component. It must be activated because the template was deactivated in Start.
        BotMsg cellView = scroller.GetCellView(m_cellviewPrefab) as BotMsg;
        cellView.txt.text = msgs[dataIndex];
        cellView.gameObject.SetActive(true);
        return cellView;
    }

    // This function tells the scroller the size of your cell. You may query your data here in order to build your return size.
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row is a fixed 20 units tall, whatever the length of its text.
        return 20f;
    }

    // This function tells the scroller how many total cells your data has.
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return msgs.Count;
    }

    void AddMsg(string msg)
    {
        // Once the list has passed 1000 entries, it is cleared completely instead of being
        // trimmed. For example, with 1001 entries the next call leaves only the new message.
        if (msgs.Count > 1000)
        {
            msgs.Clear();
        }
        msgs.Add(msg);
        // ReloadData rebuilds the rows from msgs. The jump then shows the newest entry at once,
        // using the immediate tween, with both offsets at 1 to align it with the end of the view.
        m_scroller.ReloadData(0);
        m_scroller.JumpToDataIndex(msgs.Count - 1, 1f, 1f, true, EnhancedScroller.TweenType.immediate, 0f, null);
    }


    /// <summary>
    /// Logs in, then compares the local and remote SQLite paths. If they differ, it downloads the
    /// file and calls itself again, which logs in and checks once more, and the step advances to 2
    /// only when the paths match. A login failure is only logged, so the step stays at 1.
    /// </summary>
    void Step1(ulong user_id)
    {
        GameApi.Login(
            () =>
            {
                AddMsg("ユーザログイン : " + Player.Instance.uid);
                txtUserId.text = "UserID : " + Player.Instance.uid;

                // DownLoadMasterSqliteBot copies the remote name and version into the local ones
                // before calling back, and this comparison is repeated after that.
                if (GameMaster.SqliteLocalFilePath != GameMaster.SqliteRemoteFilePath)
                {
                    AddMsg("Sqliteダウンロード");
                    DownLoadMasterSqliteBot(() =>
                    {
                        Step1(user_id);
                    });
                }
                else
                {
                    step.Value++;
                }
            },
            (msg) => {

                AddMsg("TryApiLogin Error:" + msg);
            });
    }

    /// <summary>
    /// One poll of the entry state. It clears the labels, acts on the reported state and schedules
    /// the next poll unless the battle is open.
    /// </summary>
    void Step2()
    {
        txtHost.text = string.Empty;
        txtGvgID.text = string.Empty;
        txtGuildId.text = string.Empty;
        txtTime.text = string.Empty;

        GameApi.GetGvGSimurationEntryState(
                ret => {
                    // The state is read as text, parsed to an int and cast to the enum. A number
                    // with no matching member still casts, and its ToString prints the number.
                    GvGStateType state = (GvGStateType)int.Parse(ret["state"].ToString());
                    AddMsg("GVG状態 : " + state.ToString());

                    // default(GvGStateType) is the member with value 0. For that state the bot
                    // requests a simulation entry, and only a success message is logged.
                    if (state == default(GvGStateType))
                    {
                        GameApi.RequestGvGSimurationEntry(
                            _ret => {
                                AddMsg("GVGエントリーOK");

                            },
                            () => {

                            });
                            
                    }
                    // In this state the bot calls GvGResult; success is logged to the view and
                    // failure only to the Unity log.
                    if (state == GvGStateType.ResultUnconfirm)
                    {
                        GameApi.GvGResult(
                            _ret => {
                                AddMsg("GVGバトルリザルト");
                            },
                            () => {
                                Debug.Log("RequestGvGSimurationResult Error");

                            });
                    }

                    if (state == GvGStateType.InEntry)
                    {

                    }
                    // The key can be missing or null, so both are checked. seconds_until_start is
                    // read in the same branch, so it is expected whenever next_battle_time is
                    // present.
                    if (ret.ContainsKey("next_battle_time")&& ret["next_battle_time"]!=null)
                    {
                        txtTime.text = "開催時間 : "+ret["next_battle_time"].ToString()+"  時間 : "+ret["seconds_until_start"].ToString();
                    }

                    // The connection data is stored in both EndMatching and InOpen, so the labels
                    // show it before the battle opens. The labels are cleared again on every poll.
                    if (state == GvGStateType.EndMatching || state == GvGStateType.InOpen)
                    {
                        GvgHost = ret["server_host"].ToString();
                        GvgId = ret["gvg_id"].ToString();
                        GuildId = ulong.Parse(ret["guild_id"].ToString());
                        txtHost.text = "Host : " + GvgHost;
                        txtGvgID.text = "GvgID : " + GvgId;
                        txtGuildId.text = "GuildId : " + GuildId.ToString();
                    }


                    // Any state other than InOpen polls again after 5000 ms. InOpen stops polling
                    // and connects, and polling resumes only from the gvg_end handler. The error
                    // callback below only logs and schedules nothing.
                    if (state!= GvGStateType.InOpen) {

                        Observable.Timer(TimeSpan.FromMilliseconds(5000)).Subscribe(_ => { Step2(); });
                    }
                    else {
                        AddMsg("GVG OPEN");
                        Connect(GvgHost);
                    }
                       
                },
                    () => {
                        AddMsg("Error:GetGvGSimurationEntryState");
                    });
    }

    /// <summary>
    /// This step does no work of its own. The increment runs the next step's handler at once,
    /// inside this same call.
    /// </summary>
    void Step3()
    {
        step.Value++;
    }

    void Step4()
    {
        step.Value++;
    }

    void Step5()
    {
        step.Value++;
    }

    void Step6()
    {
        step.Value++;
    }

    void Step7()
    {
        step.Value++;
    }
    void Step8()
    {
        step.Value++;
    }
    void Step9()
    {
        step.Value++;
    }
    void Step10()
    {
        step.Value++;
    }
    void Step11()
    {
        step.Value++;
    }

    void Step12()
    {
        step.Value++;
    }
    void Step13()
    {
        step.Value++;
    }
    void Step14()
    {
        step.Value++;
    }
    void Step15()
    {
        step.Value++;
    }

    void Step16()
    {
        step.Value++;
    }
    void Step17()
    {
        step.Value++;
    }
    void Step18()
    {
        step.Value++;
    }

    #region socket
    /// <summary>
    /// Disposes the earlier subscriptions, creates a new manager and wires its open, message, error
    /// and close events before connecting. The handlers must be subscribed before Connect so the
    /// open event is not missed.
    /// </summary>
    public void Connect(string url)
    {
        AddMsg("GVG ソケットコネクト");
        if (disposables != null)
        {
            disposables.Dispose();
            disposables = null;
        }

        disposables = new CompositeDisposable();

        webSocketManager = new PhoenixWebSocketManager();

        //　[Event] webSocketが開いた　------------
        webSocketManager.OnWebSocketOpenAsObservable()
                        .Subscribe(webSocket =>
                        {
                            // The topic is built from GvgId, so Step2 must have set it before this
                            // point.
                            SendJoinRoom();

                        })
                        .AddTo(disposables);

        //　[Event] 受信
        webSocketManager.OnMessageReceiveAsObservable()
                        .Subscribe(x =>
                        {
                            // Item1 is the socket and Item2 the raw text. Messages that arrive
                            // after the socket is no longer open are ignored.
                            if (x.Item1 != null && x.Item1.IsOpen)
                            {
                                // The envelope is parsed first only to read @event. payload.data
                                // is itself JSON, and it is parsed again below into the model that
                                // matches the event. For example, for gvg_end_timer it becomes
                                // GvGPlayPhoenixReceiveTimerModel, and its Timer is logged.
                                PhoenixMessage<ResponsePayloadBase> phoenixMessage = JsonUtility.FromJson<PhoenixMessage<ResponsePayloadBase>>(x.Item2);
                                if (phoenixMessage.@event == "phx_error")
                                {
                                    // On a channel error the bot sends the join again on the same
                                    // socket.
                                    SendJoinRoom();

                                }

                                // The first phx_reply is taken as the join acknowledgement. Later
                                // replies do not resend the request because of the flag.
                                if (phoenixMessage.@event == "phx_reply" && !isRequestMaster)
                                {
                                    AddMsg("GVGジョインOK");

                                    isRequestMaster = true;
                                    // 初期化
                                    PhoenixMessage<GvGPlayPhoenixSendNullDataModel> r = 
                                        new PhoenixMessage<GvGPlayPhoenixSendNullDataModel>
                                        (
                                            "rooms:gvg:" + GvgId, "gvg_get_data", null, webSocketManager.makeRef()
                                        );
                                    webSocketManager.SendMessage(r.ToJsonString());
                                    Debug.Log("<color=green>Send gvg_get_data</color>");
                                }

                                if (phoenixMessage.@event == "gvg_get_data-res")
                                {
                                    _masterDataModel = JsonUtility.FromJson<GvGPlayPhoenixReceiveMasterDataModel>(phoenixMessage.payload.data);
                                    AddMsg("Receive MasterData");
                                }

                                if (phoenixMessage.@event == "gvg_end_timer")
                                {
                                    GvGPlayPhoenixReceiveTimerModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveTimerModel>(phoenixMessage.payload.data);
                                    AddMsg("GVGバトル残り時間" + _model.Timer);
                                }

                                // Each branch from here on is a separate if rather than an
                                // else-if, so every test runs for each message. The event names
                                // all differ, so at most one branch matches.
                                if (phoenixMessage.@event == "gvg_set_gear-res")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_set_gear")
                                {
                                    GvGPlayPhoenixReceiveCampGearInfoModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveCampGearInfoModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_target-res")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_normal_attack_fire")
                                {
                                    GvGPlayPhoenixReceiveAutoAttackFireAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveAutoAttackFireAllModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_normal_attack_impact")
                                {
                                    GvGPlayPhoenixReceiveAutoAttackImpactAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveAutoAttackImpactAllModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_skill-res")
                                {
                                    GvGPlayPhoenixReceiveSkillSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveSkillSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_skill_fire")
                                {
                                    GvGPlayPhoenixReceiveFireAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveFireAllModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_skill_impact")
                                {
                                    GvGPlayPhoenixReceiveImpactAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveImpactAllModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_item_use-res")
                                {
                                    GvGPlayPhoenixReceiveItemSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveItemSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_escape_end")
                                {
                                    GvGPlayPhoenixReceiveEscapeEndModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveEscapeEndModel>(phoenixMessage.payload.data);
                                }


                                if (phoenixMessage.@event == "gvg_chat")
                                {
                                    GvGPlayPhoenixReceiveChatAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveChatAllModel>(phoenixMessage.payload.data);
                                }


                                //不戦勝
                                if (phoenixMessage.@event == "gvg_ceasefire_timer")
                                {
                                    GvGPlayPhoenixReceiveCeasefireTimerModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveCeasefireTimerModel>(phoenixMessage.payload.data);
                                }
                                if (phoenixMessage.@event == "gvg_ceasefire_end")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }


                                //ミエルゲージ skill
                                if (phoenixMessage.@event == "gvg_special_skill_time")
                                {
                                    GvGPlayPhoenixReceiveOugiTimerModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveOugiTimerModel>(phoenixMessage.payload.data);
                                }


                                if (phoenixMessage.@event == "gvg_special_skill-res")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }


                                if (phoenixMessage.@event == "gvg_special_skill_setting")
                                {
                                    GvGPlayPhoenixReceiveOugiSettingAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveOugiSettingAllModel>(phoenixMessage.payload.data);
                                }


                                if (phoenixMessage.@event == "gvg_special_skill_fire")
                                {
                                    GvGPlayPhoenixReceiveOugiAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveOugiAllModel>(phoenixMessage.payload.data);
                                }


                                if (phoenixMessage.@event == "gvg_special_skill_cancel")
                                {
                                    GvGPlayPhoenixReceiveSpecialCancelModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveSpecialCancelModel>(phoenixMessage.payload.data);
                                }

                                //修理
                                if (phoenixMessage.@event == "gvg_repair-res")
                                {
                                    GvGPlayPhoenixReceiveGearRepairSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveGearRepairSelfModel>(phoenixMessage.payload.data);
                                }

                                // creer
                                if (phoenixMessage.@event == "gvg_cheer-res")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_cheer")
                                {
                                    GvGPlayPhoenixReceiveCheerAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveCheerAllModel>(phoenixMessage.payload.data);
                                }



                                // 時間切れ
                                if (phoenixMessage.@event == "gvg_timeup")
                                {
                                    GvGPlayPhoenixReceiveResultSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveResultSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_defense-res")
                                {
                                    GvGPlayPhoenixReceiveDefenseSelfModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveDefenseSelfModel>(phoenixMessage.payload.data);
                                }

                                if (phoenixMessage.@event == "gvg_defense")
                                {
                                    GvGPlayPhoenixReceiveDefenseAllModel _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveDefenseAllModel>(phoenixMessage.payload.data);
                                }

                                // Polling resumes five seconds after the battle ends. The timer is
                                // scheduled before CloseSocket clears the manager.
                                if (phoenixMessage.@event == "gvg_end")
                                {
                                    AddMsg("GVGバトル終了");
                                    GvGPlayPhoenixReceiveBattleEnd _model = JsonUtility.FromJson<GvGPlayPhoenixReceiveBattleEnd>(phoenixMessage.payload.data);
                                    Observable.Timer(TimeSpan.FromMilliseconds(5000)).Subscribe(_ => { Step2(); });
                                    CloseSocket();
                                }
                            }
                        })
                        .AddTo(disposables);

            //　[Event] ソケットエラー
            webSocketManager.OnErrorWebSocketAsObservable()
            .Subscribe(x =>
            {
                // A status string is built only when the failed request received an HTTP response.
                // The socket is closed either way.
                var msg = string.Empty;
                if (x.Item1.InternalRequest.Response != null)
                {
                    msg = string.Format("Status Code from Server: {0} and Message: {1}", x.Item1.InternalRequest.Response.StatusCode,
                                x.Item1.InternalRequest.Response.Message);
                    var text = x.Item2 != null ? x.Item2.Message : ("Unknown: " + msg);
                }
                CloseSocket();
            });


            //　[Event] Socket切断
            webSocketManager.OnCloseWebSocketAsObservable()
            .Subscribe(x =>
            {
                // The close, error and gvg_end paths can all call CloseSocket, and once the
                // manager is null the later calls return at once.
                CloseSocket();
            });


        // Builds a wss URL from the host returned by Step2 and passes the login token from
        // GameApiBase as a query parameter.
        webSocketManager.Connect("wss://" + url + "/socket/websocket?token=" + GameApiBase.SocketLoginToken);
    }

    //　通信を閉じる
    public void CloseSocket()
    {
        if (webSocketManager == null)
        {
            return;
        }

        // The field is set to null after Dispose, so the null check above turns repeat calls into
        // no-ops.
        webSocketManager.Dispose();
        webSocketManager = null;
    }


    /// <summary>
    /// チャンネルの作成
    /// </summary>
    public void SendJoinRoom()
    {

        // Joins the room channel with the registered user id and the guild id. This runs once the
        // socket opens and again after each phx_error.
        webSocketManager.JoinChannel("rooms:gvg:" + GvgId, GameApiBase.RegisterUserId, GuildId);

    }
    #endregion

    #region download sql

    /// <summary>
    /// When the remote file path does not exist yet, the file is downloaded and written there.
    /// Either way the remote name and version become the local ones before aOnDone runs.
    /// </summary>
    public void DownLoadMasterSqliteBot(Action aOnDone)
    {
        if (!File.Exists(GameMaster.SqliteRemoteFilePath))
        {
            // The second delegate handles the request after isDone reports that it has finished.
            WWW www = new WWW(_MasterSqliteUrlEnc);

            this.WaitUntil(
                () => www.isDone, () =>
                {
                    // When the request reports an error, aOnDone is not called, so Step1 does not
                    // continue.
                    if (www.error.IsNullOrEmpty())
                    {
                        // All SQLite connections are closed first, so no open database handle
                        // remains on the files that are about to be deleted.
                        DB.SQLiteMgr.CloseALL();
                        if (Directory.Exists(GameMaster.SqliteDirPath))
                        {
                            // The folder is wiped recursively, removing any earlier master files,
                            // and then recreated empty so WriteAllBytes has a folder to write
                            // into.
                            Directory.Delete(GameMaster.SqliteDirPath, true);
                            Directory.CreateDirectory(GameMaster.SqliteDirPath);
                        }
                        else
                        {
                            Directory.CreateDirectory(GameMaster.SqliteDirPath);
                        }


                        // The downloaded bytes are saved at the remote path, then the remote name
                        // and version are recorded as the local ones.
                        File.WriteAllBytes(GameMaster.SqliteRemoteFilePath, www.bytes);
                        GameMaster.SqliteLocalName = GameMaster.SqliteRemoteName;
                        GameMaster.SqliteLocalVersion = GameMaster.SqliteRemoteVersion;
                        aOnDone();
                    }
                }
            );
        }
        else
        {
            // When the file is already present, nothing is downloaded, and only the local version
            // and name are copied from the remote ones.
            GameMaster.SqliteLocalVersion = GameMaster.SqliteRemoteVersion;
            GameMaster.SqliteLocalName = GameMaster.SqliteRemoteName;
            aOnDone();
        }
    }
    #endregion
}

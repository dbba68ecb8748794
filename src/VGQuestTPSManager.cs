using System;
using System.Collections.Generic;
using DB.Master;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's manager; i is the one of the running battle (a destroyed one, false, after it).
/// It runs the quest's stage (Player.Battle.SelectedQuestId, or the tutorial's demo quest) wave by
/// wave: QuestSingleStart, then for each m_quest_wave of the stage's wave_list the generator's
/// enemies and the player's gear driving up; a wave whose enemies are all gone is cleared, the last
/// one wins the stage; the gear's HP at 0 or the stage timer's end loses it. The end sends
/// QuestSingleResult and opens "QuestBattleResult" with what the server answers.
/// </summary>
public class VGQuestTPSManager : MonoBehaviour
{
    public static VGQuestTPSManager i;

    /// <summary>
    /// The quest the next battle runs as the tutorial's demo; 0 for none.
    /// </summary>
    public static int _demoQuestId;

    /// <summary>
    /// Whether the running battle is the tutorial's demo quest.
    /// </summary>
    public static bool _tutorial;

    public enum BattleType
    {
        normal,
        raid,
        raid_helper,
    }

    public static BattleType battleType;

    public enum State
    {
        ready,
        battle,
        stage_clear,
        game_over,
    }

    /// <summary>
    /// The player's best clear time of a quest is kept under this key and "_" and the quest id.
    /// </summary>
    public const string m_quest_clearTime_key = "quest_clear_time";

    /// <summary>
    /// Where the battle came from (e.g. "EventTowerMap" and its event id), for the way back.
    /// </summary>
    public static string _backSceneName;
    public static object _backSceneArgument;

    public static void StartDemoQuest(int aQuestId)
    {
        _demoQuestId = aQuestId;
    }

    /// <summary>
    /// Opens the battle scene.
    /// </summary>
    public static void PushSceneToQuestTPS()
    {
        PushSceneToQuestTPS(null, null);
    }

    public static void PushSceneToQuestTPS(string aBackScene, object aArgument)
    {
        _backSceneName = aBackScene;
        _backSceneArgument = aArgument;
        SceneMan.Push("QuestTPS");
    }

    /// <summary>
    /// The stage's waves: _waveCount is the one being fought, from 1.
    /// </summary>
    public class WaveMgr
    {
        public int _waveCount;
        public int _maxWaveCount;

        public bool IsMaxWave()
        {
            return _waveCount >= _maxWaveCount;
        }
    }

    public VGQuestPlayers _players;
    public VGQuestEnemyGenerator _enemyGenerator;
    public VGQuestEffectMgr _effectMgr;
    public VGQuestBattlePanelMan _panelMan;
    public StageTimer _stageTimer;
    public JRNamba_Mgr _debugMgr;
    public VGQuestChain _chainView;
    public VGQuestSky _sky;
    public VGQuestPresenter _presenter;
    public DamageTextSpriteLoader _damageTextLoader;
    public Camera _camera;
    public GameObject _bossHp;
    public Button _pauseButton;
    public Text _txtWave;

    [NonSerialized] public bool run;
    [NonSerialized] public bool _bossCam;
    [NonSerialized] public bool _moveMeta;
    [NonSerialized] public bool _newRecord;
    [NonSerialized] public Sequence seq;
    [NonSerialized] public State _battleState = State.ready;
    [NonSerialized] public m_quest _quest;
    [NonSerialized] public m_quest_stage _questStage;
    [NonSerialized] public WaveMgr _waveMgr = new WaveMgr();
    [NonSerialized] public int DamaeGivenToBoss;
    [NonSerialized] public float _clearTime;

    List<m_quest_wave> _waves = new List<m_quest_wave>();

    public VGQuestPlayerGear _player { get { return _players._player; } }

    void Awake()
    {
        i = this;
        // The scene's parts refer to one another: each gets the ones held here.
        _panelMan._enemyMan = _enemyGenerator;
        _panelMan._playerMan = _players;
        _debugMgr._vgMgr = this;
        _debugMgr._player = _player;
        _chainView._enemy_mgr = _enemyGenerator;
    }

    void Start()
    {
        _tutorial = _demoQuestId != 0;
        int questId = _tutorial ? _demoQuestId : Player.Instance.Battle.SelectedQuestId;
        _demoQuestId = 0;
        _quest = MasterBase<m_quest>.Instance.ById(questId);
        _questStage = MasterBase<m_quest_stage>.Instance.ById(_quest.stage_id);
        foreach (string id in _questStage.wave_list.Split(':'))
        {
            _waves.Add(MasterBase<m_quest_wave>.Instance.ById(int.Parse(id)));
        }
        _waveMgr._waveCount = 0;
        _waveMgr._maxWaveCount = _waves.Count;

        _enemyGenerator.Init();
        _enemyGenerator.OnWaveEnemiesGone = WaveClaer;
        _players.Init();
        _players.PlayersCreate();
        _sky.LoadData();
        _stageTimer.enabled = false;
        _stageTimer.OnTimeOut = () => ChangeBattleState(State.game_over);
        _pauseButton.SetOnClick(_ => Pause(run));

        Action begin = () =>
        {
            _stageTimer.enabled = true;
            ChangeBattleState(State.battle);
            NextWave();
        };
        // The demo is neither started nor ended on the server.
        if (_tutorial)
        {
            begin();
            return;
        }
        GameApi.QuestSingleStart(begin, err =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "クエストを開始できませんでした。\n" + err, "OK", p =>
            {
                p.Close();
                SceneMan.Pop();
            });
        });
    }

    void Update()
    {
        if (run && _battleState == State.battle)
        {
            _clearTime += Time.deltaTime;
        }
    }

    public void ChangeBattleState(State aState)
    {
        if (_battleState == State.stage_clear || _battleState == State.game_over)
        {
            return;
        }
        _battleState = aState;
        switch (aState)
        {
            case State.stage_clear:
                End(true);
                break;
            case State.game_over:
                End(false);
                break;
        }
    }

    public bool IsCheckBattleState(State aState)
    {
        return _battleState == aState;
    }

    /// <summary>
    /// Stops or resumes the battle: enemies (their attack and escape clocks count while active),
    /// the player's gear, the stage timer and the shots in flight.
    /// </summary>
    public void Pause(bool aPause)
    {
        run = !aPause;
        foreach (VGQuestEnemyBase enemy in _enemyGenerator._laneEnemyInfo)
        {
            enemy._active = !aPause && !enemy.IsDead;
        }
        foreach (VGQuestEffect effect in _effectMgr._effects_self.ToArray())
        {
            effect.Pause = aPause;
        }
        foreach (VGQuestEffect effect in _effectMgr._effects_enemy.ToArray())
        {
            effect.Pause = aPause;
        }
    }

    /// <summary>
    /// The wave is over: the next one comes, or after the last the stage is cleared.
    /// </summary>
    public void WaveClaer()
    {
        if (_battleState != State.battle)
        {
            return;
        }
        if (_waveMgr.IsMaxWave())
        {
            ChangeBattleState(State.stage_clear);
            return;
        }
        NextWave();
    }

    void NextWave()
    {
        run = false;
        _effectMgr.EnemyEffectAllClear();
        _waveMgr._waveCount++;
        _txtWave.text = "WAVE " + _waveMgr._waveCount + "/" + _waveMgr._maxWaveCount;
        _enemyGenerator.Generate(_waves[_waveMgr._waveCount - 1]);
        // The enemies' panels show this wave's enemies; a tap on one makes it the target.
        _panelMan.CloseEnemy();
        _panelMan.OpenEnemy();
        _player.transform.SetLocalPositionZ(_player.transform.localPosition.z - 30f);
        _players.MovePlayers(1.5f, Ease.OutQuad, () =>
        {
            if (_battleState != State.battle) return;
            _enemyGenerator.Activate();
            run = true;
        });
    }

    void End(bool aWin)
    {
        run = false;
        _stageTimer.enabled = false;
        _effectMgr.EffectAllClear();
        string key = m_quest_clearTime_key + "_" + _quest.id;
        float best = Player.Instance.GetFloat(key, 0);
        _newRecord = aWin && (best <= 0 || _clearTime < best);
        if (_newRecord)
        {
            Player.Instance.SetFloat(key, _clearTime);
            Player.Instance.Save();
        }
        // The result's header shows the quest's clear time.
        if (aWin && Player.Instance.Battle.SelectQuestInfo != null)
        {
            Player.Instance.Battle.SelectQuestInfo.current_clear_time = (int)_clearTime;
        }
        if (_tutorial)
        {
            // The demo pays nothing: the result shows the gear and the player as they are.
            var user = new UpUserInfo();
            user.lv.before = user.lv.after = Player.Instance.Lv.Value;
            user.exp.before = user.exp.after = Player.Instance.Exp;
            SceneMan.Push("QuestBattleResult", new BattleResultData { quest = _quest, resultType = BattleResultData.BattleResultType.normal,
                gear = Player.Instance.Gears.Find(g => g.uId == Player.Instance.Battle.BattleGears[0]), update_user = user, update_chara = new List<UpCharaInfo>() });
            return;
        }
        GameApi.QuestSingleResult(Player.Instance.Battle.CurrentBattleId, aWin ? 1 : 0, 0, null, _player._trueDamage, _clearTime, data =>
        {
            SceneMan.Push("QuestBattleResult", data);
        }, err =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "バトル結果を送信できませんでした。\n" + err, "OK", p =>
            {
                p.Close();
                SceneMan.Pop();
            });
        });
    }
}

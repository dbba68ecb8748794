using DB.Master;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug panel for battle quests: a sliding button strip that can skip the quest, set player hp,
/// advance a wave or return to quest select.
/// </summary>
public class JRNamba_Mgr : MonoBehaviour
{
    public VGQuestTPSManager _vgMgr;
    public VGQuestPlayerGear _player;

    [Space(10f)]
    public RectTransform _hogeButtonsParent;

    public Button _btnTrigger;
    public Button _btnDamage;
    public Button _btnDead;
    public Button _btnNextWave;
    public Button _btnBack;

    public Button _tutorialQuestSkip;

    private bool _display = false;

    readonly Vector2 target_pos = new Vector2(-50, 0);
    readonly Vector2 hide_pos = new Vector2(-320, 0);

    private void Start()
    {
        // A disabled Button ignores clicks, and this one disables itself again after one use.
        _tutorialQuestSkip.enabled = false;
        _tutorialQuestSkip.SetOnClick(null, _ =>
        {
            // In a raid whose quest has a boss, damage is set to the boss's full hp and the wave
            // count jumps to max before stage_clear.
            if (Player.Instance.Battle.SelectRaidHelperId != 0)
            {
                m_quest quest = MasterBase<m_quest>.Instance.ById(Player.Instance.Battle.SelectedQuestId);
                if(quest.boss_id != 0)
                {
                    m_quest_boss boss = MasterBase<m_quest_boss>.Instance.ById(quest.boss_id);
                    _vgMgr.DamaeGivenToBoss = boss.hp;
                    _vgMgr._waveMgr._waveCount = _vgMgr._waveMgr._maxWaveCount;
                }
            }
            _tutorialQuestSkip.enabled = false;
            _vgMgr.ChangeBattleState(VGQuestTPSManager.State.stage_clear);
        });
        _btnTrigger.SetOnClick(null, _ =>
        {
            // Activated on every press so the slide works even if the strip starts inactive.
            _hogeButtonsParent.gameObject.SetActive(true);

            _display = !_display;

            // Toggles between x = -50 (shown) and x = -320 (hidden) over 0.3 seconds.
            var target = _display ? target_pos : hide_pos;

            _hogeButtonsParent.DOLocalMove(target, 0.3f);
        });

        _btnDamage.SetOnClick(null, _ =>
        {
        });

        _btnDead.SetOnClick(null, _ =>
        {
            _player.status._hp.Value = 1;
        });

        _btnNextWave.SetOnClick(null, _ =>
        {
            // レイド時のボス撃破の確認
            if (Player.Instance.Battle.SelectRaidHelperId != 0)
            {
                if (_vgMgr._waveMgr.IsMaxWave())
                {
                    m_quest quest = MasterBase<m_quest>.Instance.ById(Player.Instance.Battle.SelectedQuestId);
                    if(quest.boss_id != 0)
                    {
                        m_quest_boss boss = MasterBase<m_quest_boss>.Instance.ById(quest.boss_id);
                        _vgMgr.DamaeGivenToBoss = boss.hp;
                    }
                }
            }
            _vgMgr.WaveClaer();
        });

        _btnBack.SetOnClick(null, _ =>
        {
            SceneMan.Push("QuestSelect");
        });
    }
}

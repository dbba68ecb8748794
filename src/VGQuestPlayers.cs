/*
 * Builds the TPS player for a quest battle from the player's formation and moves it along the
 * stage. Init must run first: it stores this instance in the static i and builds a pool around the
 * _player prefab and _ParentPosition. PlayersCreate then picks the gear whose uId matches the
 * first BattleGears entry. In the tutorial it uses a copy of that gear carrying three fixed dummy
 * characters instead. It fills _player with the gear's status and with one skill id and one damage
 * record per character, then calls Create. The movement method and the getters read that prepared
 * state.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤー初期生成TPS用
/// </summary>
public class VGQuestPlayers : MonoBehaviour {
    /// <summary>
    /// こんてにゅーで使うためのぶっちゃけ使う意味が無い変数
    /// </summary>
    public static VGQuestPlayers i;
    /// <summary>
    /// プレイヤーの位置を保管すると思われる変数
    /// </summary>
    [SerializeField] GameObject _ParentPosition;
    /// <summary>
    /// 挿入したいプレイヤーギア変数に渡される変数
    /// </summary>
    public VGQuestPlayerGear _player;
    /// <summary>
    /// プレイヤーギアで生成する変数を渡す変数
    /// </summary>
    VGQuestPlayerPool _player_pool;
    /// <summary>
    /// 編成に存在するUIDを格納するリスト
    /// </summary>
    public List<ulong> _charas;
    /// <summary>
    /// スキルIDを格納するint型変数
    /// </summary>
    int _skill;
    /// <summary>
    /// スキルに合わせたエフェクトIDを格納する変数
    /// </summary>
    int _skillEffect;
    /// <summary>
    /// 属性を格納すると思われる変数
    /// </summary>
    int _skillAttribute;
    /// <summary>
    /// 出撃ユニットを格納する変数
    /// </summary>
    public TGear _playerGear;
    /// <summary>
    /// World z that MovePlayers sends the player to in normal waves; boss waves use 350 instead, so
    /// the player stops 20 units shorter.
    /// </summary>
    readonly float _targetPosZ = 370f;
    /// <summary>
    /// ダミーキャラ
    /// </summary>
	public TChara _dummyChara = new TChara(null);
    /// <summary>
    /// Fill attached-character slots 1 and 2 of the tutorial gear, next to _dummyChara in slot 0.
    /// </summary>
    public TChara _Sdummy = new TChara(null);
    public TChara _Tdummy = new TChara(null);
    public TChara _c = new TChara(null);
    /// <summary>
    /// ギアが生成時に足りない分にダミーデータを挿入する変数
    /// </summary>
    public int[] dummyCharas = new int[3];
    /// <summary>
    /// The supporters' gears in battle (BattleGears after the first).
    /// </summary>
    [SerializeField] VGQuestSupporterGear[] _supporters;
    /// <summary>
    /// プレイヤー生成処理(TPS用)
    /// </summary>
    public void Init() {
        // The last instance to run Init is what VGQuestPlayers.i returns to other code.
        i = this;
        _player_pool = new VGQuestPlayerPool(_player, _ParentPosition.transform);
    }

    /// <summary>
    /// TPSのプレイヤーを生成する処理
    /// </summary>
    public void PlayersCreate() {
        // クエスト時の編成リストの最初のUIDを格納
        var i = Player.Instance.Battle.BattleGears[0];
        // チュートリアル以外の場合
        if (!VGQuestTPSManager._tutorial) {
            // クエスト時の編成のギアを取得
            _playerGear = Player.Instance.Gears.Where(x => x.uId == i)
            .FirstOrDefault();
            // チュートリアル時
        } else {
			// Only AttachPartsEx, uId and Id are copied from the owned gear, so the tutorial
			// gear's characters come solely from the dummies set below.
			TGear temp = Player.Instance.Gears.Where(x => x.uId == i).FirstOrDefault();
			_playerGear = new TGear(Player.Instance) {
				AttachPartsEx = temp.AttachPartsEx,
				uId = temp.uId,
				Id = temp.Id
			};

			// Each dummy gets a fixed id, rank 1, level 1 and no experience.
			_dummyChara.uId = 3;
			_dummyChara.Id = 3;
			_dummyChara.Rank = 1;
			_dummyChara.Lv = 1;
			_dummyChara.Exp = 0;

			_Sdummy.uId = 111;
			_Sdummy.Id = 111;
			_Sdummy.Rank = 1;
			_Sdummy.Lv = 1;
			_Sdummy.Exp = 0;

			_Tdummy.uId = 122;
			_Tdummy.Id = 122;
			_Tdummy.Rank = 1;
			_Tdummy.Lv = 1;
			_Tdummy.Exp = 0;
			_playerGear.SetAttachedChara(0, _dummyChara);
            _playerGear.SetAttachedChara(1, _Sdummy);
            _playerGear.SetAttachedChara(2, _Tdummy);
        }
        //手に入ったUIDを正式に格納
        _charas = _playerGear._charaUidList;
        // Filled in both branches; outside the tutorial the dummies keep whatever Id they were
        // constructed with.
        dummyCharas[0] = _dummyChara.Id;
        dummyCharas[1] = _Sdummy.Id;
        dummyCharas[2] = _Tdummy.Id;
        //プレイヤーステータスを生成
        _player.status = new PlayerGearStatus(_playerGear.Id, _playerGear._totalHp, _playerGear._totalAttack
            , _playerGear._totalDefense, _playerGear._totalMobility, _playerGear._totalLuck, _playerGear._totalLv, _playerGear._totalConversion);
        //エフェクトIDとダメージ記録を生成
        _player._effectIDs = new int[_charas.Count];
        // One entry is added per character, null included, so index n here, in _effectIDs and in
        // _charas refers to the same member.
        _player._trueDamage = new List<Character_damage>();
        // スキルID検索
        for (var i1 = 0; i1 < _charas.Count; i1++) {

			TChara cha = _playerGear.GetAttachedChara(i1);
			// Reset per character so a member without a command skill records 0 instead of the
			// previous member's id; _skillEffect and _skillAttribute are not reset and keep the
			// last values found.
			_skill = 0;

			Character_damage _truedam = null;
            // A damage record is made only when an owned character has this uid; its uId is
            // narrowed from ulong to int.
            TChara _staffFilter = Player.Instance.Charas.Where(x => x.uId == _charas[i1]).FirstOrDefault();
            if (_staffFilter != null) {
                _truedam = new Character_damage();
                _truedam.uid = (int)_staffFilter.uId;
            }
            _player._trueDamage.Add(_truedam);


            if (cha != null) {
                // スキルがnullの判定
                if (cha._commandSkill == null) {
                    Debug.Log("null =" + _charas[i1]);
                    Debug.Log("nullC = " + Player.Instance.Charas.Where(x => x.uId == _charas[i1])
            .FirstOrDefault().Id);
                } else {
                    _skill = cha._commandSkill.id;
                    _skillEffect = MasterBase<DB.Master.m_command_skill_effect>.Find(x => x.skill_id == _skill).animation_id;
                    _skillAttribute = cha._mChara.attribute;
                }
            }
            // スキルIDが0だった場合ログを検知させる
            Debug.Log("Skill = " + _skill);
            if (_skill == 0) {
                Debug.Log("データが存在しません");
            }
            // Stores the skill id itself; the animation id looked up above stays only in
            // _skillEffect.
            _player._effectIDs[i1] = _skill;
        }
        //プレイヤーギア生成
        _player.Create(_playerGear);
    }

    /// <summary>
    /// プレイヤー移動処理TPS用
    /// </summary>
    /// <param name="aTime">時間</param>
    /// <param name="aEaseType">イーズ設定</param>
    /// <param name="aEndAction">止まった際の処理</param>
	public void MovePlayers(float aTime, Ease aEaseType, Action aEndAction = null) {
        // The enemy generator's boss flag picks the end z: 350 for bosses, _targetPosZ (370)
        // otherwise; time, ease and end action pass through unchanged.
        if (VGQuestTPSManager.i._enemyGenerator.Bossflag) {
            _player.MovePlayer(350f, aTime, aEaseType, aEndAction);
        } else {
            _player.MovePlayer(_targetPosZ, aTime, aEaseType, aEndAction);
        }
    }
    /// <summary>
    /// The player's gear in battle.
    /// </summary>
    public VGQuestPlayerGear GetPlayerStatus() {
        return _player;
    }
    /// <summary>
    /// The supporter in battle at index num.
    /// </summary>
    public VGQuestSupporterGear GetSupportStatus(int num) {
        // num must be a valid index into the _supporters array set in the Inspector, or the array
        // access throws.
        return _supporters[num];
    }
    /// <summary>
    /// プレイヤーギアを取得する処理
    /// </summary>
    /// <returns>プレイヤーギア</returns>
    public TGear GetPlayersGear(int num) {
        // Returns the gear chosen by the latest PlayersCreate call.
        return _playerGear;
    }
}

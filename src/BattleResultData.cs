/*
 * Holds the outcome of one battle as plain public fields: buddy level gains, user stat changes,
 * connect-rate gains, rewards, gear, the quest master row, first-clear and mission stones, and
 * raid results, tagged by a result type.
 */
using System.Collections.Generic;
public class BattleResultData
{
    public BattleResultType resultType;
    // バディのレベル上昇情報
    public Dictionary<int, UpPartsInfo> update_parts;
    // ユーザー情報(PowerやExpの増減)
    public UpUserInfo update_user;
    // コネクト率上昇キャラ
    public List<UpCharaInfo> update_chara;

    // クリア報酬をもらった後ならそのクエストのIDに入る、すでにもらっている場合は0
    public int MetaRewardId;

    // 報酬情報
    public RewardInfo Reward;

    // 獲得したギア
    public TGear gear;

    public DB.Master.m_quest quest;

    // RAIDの場合の結果
    public RaidQuest.RaidResultData raidresult;

    public int FirstClearStone;
    public int MissionFullClearStone;

    public enum BattleResultType
    {
        normal,
        expedition,
        raid_win,
        raid_lose,
    }
}

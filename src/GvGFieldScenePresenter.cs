using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// The GvG field's scene (the battle screen that drives it is not in the project): each side's
/// gears set on the field from their positions' models (PositionStatus, the "self" and "enemy"
/// lists of the argument), their HP gauges and damage texts following each model's HP.
/// </summary>
public class GvGFieldScenePresenter : SceneBehaviour
{
    public List<PositionStatus> _selfPositions = new List<PositionStatus>();
    public List<PositionStatus> _enemyPositions = new List<PositionStatus>();

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        if (_lstArgument != null)
        {
            _selfPositions = (List<PositionStatus>)_lstArgument["self"];
            _enemyPositions = (List<PositionStatus>)_lstArgument["enemy"];
        }
        var field = GvGFieldManager.Instance;
        SetTeam(field._selfTeam, GvGGearTeam.TeamType.Self, _selfPositions);
        SetTeam(field._enemyTeam, GvGGearTeam.TeamType.Enemy, _enemyPositions);
    }

    void SetTeam(GvGGearTeam aTeam, GvGGearTeam.TeamType aType, List<PositionStatus> aPositions)
    {
        foreach (var position in aPositions)
        {
            var gear = aTeam.GetGearModelControllerClass(position.PositionId);
            if (gear == null)
            {
                continue;
            }
            gear.SetGear(position.GearInfo.GearId, UserName(position.UserId), position.UserId, aType, (int)position.HP.Value, (int)position.MaxHP,
                position.UserId == Player.Instance.uid, new int[0], () => gear.StartSortieAnimation());
            long last = position.HP.Value;
            position.OnChangeHp.Subscribe(x =>
            {
                long hp = x.HP.Value;
                if (hp < last)
                {
                    gear.NormalDamage((int)(last - hp), (int)hp, hp <= 0, false, false);
                }
                else if (hp > last)
                {
                    gear.HPRecovery((int)(hp - last), (int)hp);
                }
                last = hp;
            }).AddTo(this);
        }
    }

    // The name of a member of the player's union; others' names are not known here.
    static string UserName(ulong aUserId)
    {
        if (aUserId == Player.Instance.uid)
        {
            return Player.Instance.Name;
        }
        if (Player.Instance.Guild != null)
        {
            var member = Player.Instance.Guild.member_list.Find(x => x.user_detail.uid == aUserId);
            if (member != null)
            {
                return member.user_detail.Name;
            }
        }
        return string.Empty;
    }
}

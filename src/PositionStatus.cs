/*
 * Holds one guild position's gear state, with HP as a reactive value whose every change
 * republishes the whole object through OnChangeHp. The finalizer disposes the subject and the
 * subscriptions.
 */
using System;
using UniRx;

public class PositionStatus
{
    public ulong GuildId;
    public int PositionId;
    public ulong UserId;
    public ulong HaveGearId;
    public ChangeType ActionType;
    public long MaxHP;
    public int Damage;
    public int CheerCount;
    public GvGPlayModel.GvGPlayPhoenixGearInfoModel GearInfo;
    public bool IsDestroy;
    public ReactiveProperty<long> HP = new ReactiveProperty<long>();
    public CompositeDisposable disposable = new CompositeDisposable();
    public Subject<PositionStatus> OnChangeHp = new Subject<PositionStatus>();

    public PositionStatus(ulong guildId, ulong userId, int position, long maxhp, ulong gearuid = 0, int cheerCount = 0, GvGPlayModel.GvGPlayPhoenixGearInfoModel gearInfo = null)
    {
        // Subscribing first makes the maxhp assignment below emit too. That emission and the
        // initial value pushed on subscribe both happen before outside code can subscribe to
        // OnChangeHp, and a Subject does not replay.
        HP.Subscribe(_ => {
            OnChangeHp.OnNext(this);
        }).AddTo(disposable);

        MaxHP = maxhp;
        HP.Value = maxhp;
        GuildId = guildId;
        PositionId = position;
        UserId = userId;
        HaveGearId = gearuid;
        CheerCount = cheerCount;
        GearInfo = gearInfo;
    }

    ~PositionStatus()
    {
        if (OnChangeHp != null) {
            OnChangeHp.Dispose();
            OnChangeHp = null;
        }

        if (disposable != null) {
            disposable.Dispose();
            disposable = null;
        }
    }
}

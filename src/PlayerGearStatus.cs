using UniRx;

/// <summary>
/// The battle stats of the player's gear, from the gear's totals; _agl is its mobility.
/// </summary>
public class PlayerGearStatus
{
    public int _id;
    public IntReactiveProperty _hp = new IntReactiveProperty();
    public int _maxHp;
    public int _atk;
    public int _def;
    public int _agl;
    public int _luck;
    public int _lv;
    public int _con;

    public PlayerGearStatus(int id, int hp, int atk, int def, int agl, int luck, int lv, int con)
    {
        _id = id;
        _hp.Value = hp;
        _maxHp = hp;
        _atk = atk;
        _def = def;
        _agl = agl;
        _luck = luck;
        _lv = lv;
        _con = con;
    }
}

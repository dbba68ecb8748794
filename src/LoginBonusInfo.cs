/// <summary>
/// Holds a login bonus day number together with its date string.
/// </summary>
public class LoginBonusInfo
{
    public int day;
    public string date = string.Empty;

    public LoginBonusInfo(string _date, int _day)
    {
        date = _date;
        day = _day;
    }
}

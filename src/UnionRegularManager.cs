/// <summary>
/// The daily union battle's schedule. The project's data holds no schedule for it, so it is always
/// open (Active).
/// </summary>
public class UnionRegularManager
{
    public enum NowTimeType
    {
        Active,
    }

    public NowTimeType GetTimeType()
    {
        return NowTimeType.Active;
    }
}

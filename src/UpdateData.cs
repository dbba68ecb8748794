/// <summary>
/// A value before and after a change the server made.
/// </summary>
public class UpdateData
{
    public int before;
    public int after;
}

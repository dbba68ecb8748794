/// <summary>
/// Something LoadingMan waits for while it is in LoadingMan._ActiveList.
/// </summary>
public interface ILoader
{
}

/// <summary>
/// String helpers used as extension methods.
/// </summary>
public static class StringExtension
{
    public static bool IsNullOrEmpty(this string aThis)
    {
        return string.IsNullOrEmpty(aThis);
    }
}

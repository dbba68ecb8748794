/// <summary>
/// String helpers used as extension methods.
/// </summary>
public static class StringExtension
{
    public static bool IsNullOrEmpty(this string aThis)
    {
        return string.IsNullOrEmpty(aThis);
    }

    /// <summary>
    /// The number the text holds (invariant culture); other text throws.
    /// </summary>
    public static float ToFloat(this string aThis)
    {
        return float.Parse(aThis, System.Globalization.CultureInfo.InvariantCulture);
    }
}

using System.Globalization;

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
    /// Numeric text as a float ("1.50" gives 1.5); other text throws.
    /// </summary>
    public static float ToFloat(this string aThis)
    {
        return float.Parse(aThis, CultureInfo.InvariantCulture);
    }
}

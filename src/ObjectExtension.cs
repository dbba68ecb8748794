using System;
using System.Globalization;

/// <summary>
/// Conversions of the plain values MiniJSON and the master give (long, double, string, bool) and
/// of reactive values (through their text).
/// </summary>
public static class ObjectExtension
{
    /// <summary>
    /// null gives 0; numbers and numeric text convert (a fraction rounds); other text throws.
    /// </summary>
    public static int ToInt(this object aThis)
    {
        if (aThis == null)
        {
            return 0;
        }
        if (aThis is IConvertible)
        {
            return Convert.ToInt32(aThis, CultureInfo.InvariantCulture);
        }
        return int.Parse(aThis.ToString(), CultureInfo.InvariantCulture);
    }

    public static long ToLong(this object aThis)
    {
        if (aThis == null)
        {
            return 0;
        }
        if (aThis is IConvertible)
        {
            return Convert.ToInt64(aThis, CultureInfo.InvariantCulture);
        }
        return long.Parse(aThis.ToString(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// null and empty text (an unset PlayerPrefs string) give 0.
    /// </summary>
    public static ulong ToULong(this object aThis)
    {
        if (aThis == null || aThis as string == string.Empty)
        {
            return 0;
        }
        if (aThis is IConvertible)
        {
            return Convert.ToUInt64(aThis, CultureInfo.InvariantCulture);
        }
        return ulong.Parse(aThis.ToString(), CultureInfo.InvariantCulture);
    }
}

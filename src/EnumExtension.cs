using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

/// <summary>
/// Names of enum values as the UI shows them: a value's [Description] text, else its name.
/// </summary>
public static class EnumExtension
{
    public static string DisplayName(this object aValue)
    {
        FieldInfo lField = aValue.GetType().GetField(aValue.ToString());
        var lAttr = lField == null ? null : lField.GetCustomAttribute<DescriptionAttribute>();
        return lAttr == null ? aValue.ToString() : lAttr.Description;
    }

    /// <summary>
    /// The display names of every value of aValue's enum type, in declaration order.
    /// </summary>
    public static string[] GetEnumNamesArr(this object aValue)
    {
        Array lValues = Enum.GetValues(aValue.GetType());
        var lNames = new string[lValues.Length];
        for (int i = 0; i < lValues.Length; i++)
        {
            lNames[i] = lValues.GetValue(i).DisplayName();
        }
        return lNames;
    }

    /// <summary>
    /// The names of every value of enum T, in declaration order.
    /// </summary>
    public static List<string> GetEnumNamesList<T>() where T : struct
    {
        return new List<string>(Enum.GetNames(typeof(T)));
    }

    /// <summary>
    /// The value of enum T named aName, as an int; -1 when no value has that name.
    /// </summary>
    public static int GetIntFromName<T>(string aName) where T : struct
    {
        T lValue;
        return Enum.TryParse(aName, out lValue) ? Convert.ToInt32(lValue) : -1;
    }
}

using System;

/// <summary>
/// Marks a field that the inspector shows as a button calling the named method.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ButtonAttribute : Attribute
{
    public string _MethodName;

    public ButtonAttribute(string aMethodName)
    {
        _MethodName = aMethodName;
    }
}

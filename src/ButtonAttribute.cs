using UnityEngine;

/// <summary>
/// Shows a button in the inspector that calls the named method; nothing at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ButtonAttribute : PropertyAttribute
{
    public readonly string _method;

    public ButtonAttribute(string aMethod)
    {
        _method = aMethod;
    }
}

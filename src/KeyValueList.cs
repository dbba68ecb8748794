using System.Collections.Generic;

/// <summary>
/// Values by key, kept in the order they were added (scene arguments, counts by type).
/// </summary>
public class KeyValueList<TKey, TValue> : Dictionary<TKey, TValue>
{
}

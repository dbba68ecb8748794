using System.Collections.Generic;

/// <summary>
/// A dictionary-like list of key and value pairs: set and read by key, enumerated as pairs in the
/// order they were added.
/// </summary>
public class KeyValueList<TKey, TValue> : Dictionary<TKey, TValue>
{
}

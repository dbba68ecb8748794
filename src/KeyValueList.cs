using System.Collections.Generic;

/// <summary>
/// Key and value pairs in the order they were added.
/// </summary>
public class KeyValueList<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
{
    public bool TryGetValue(TKey key, out TValue value)
    {
        foreach (var kv in this)
        {
            if (EqualityComparer<TKey>.Default.Equals(kv.Key, key))
            {
                value = kv.Value;
                return true;
            }
        }
        value = default(TValue);
        return false;
    }
}

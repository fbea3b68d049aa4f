/*
 * Wraps a dictionary so that reads of a missing key return the type's default instead of throwing,
 * and writes add or overwrite.
 */
using System.Collections.Generic;

public class Cache<TKey, TValue>
{
    private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();

    public TValue this[TKey key]
    {
        get { return GetValue(key); }
        set { SetValue(key, value); }
    }

    public bool ContainsKey(TKey key)
    {
        return _values.ContainsKey(key);
    }

    public TValue GetValue(TKey key)
    {
        TValue value;
        // A missing key leaves value at default(TValue), such as null or 0, so an absent key and a
        // stored default look the same.
        _values.TryGetValue(key, out value);
        return value;
    }

    public void SetValue(TKey key, TValue value)
    {
        _values[key] = value;
    }

    public void RemoveValue(TKey key)
    {
        _values.Remove(key);
    }

    public List<TValue> GetValues()
    {
        // Returns a new list, so callers can change it without touching the cache.
        return new List<TValue>(_values.Values);
    }
}

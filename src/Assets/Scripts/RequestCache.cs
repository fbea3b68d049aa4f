/*
 * Collapses repeated requests for the same key into one outgoing request and delivers the value to
 * every waiting callback. Callers add requests, read and clear the keys to send, then dispatch
 * each response by key.
 */
using System;
using System.Collections.Generic;

public class RequestCache<TKey, TValue>
{
    private readonly Dictionary<TKey, List<Action<TValue>>> _waiting = new Dictionary<TKey, List<Action<TValue>>>();
    private readonly List<TKey> _toSend = new List<TKey>();

    public void AddRequest(TKey key, Action<TValue> onComplete)
    {
        List<Action<TValue>> callbacks;
        if (!_waiting.TryGetValue(key, out callbacks))
        {
            callbacks = new List<Action<TValue>>();
            _waiting.Add(key, callbacks);
            // Only the first request for a key queues it; while the key stays in _waiting, later
            // requests just add callbacks, even after ClearRequests.
            _toSend.Add(key);
        }
        if (onComplete != null)
        {
            callbacks.Add(onComplete);
        }
    }

    public List<TKey> GetRequestsToSend()
    {
        return new List<TKey>(_toSend);
    }

    public void ClearRequests()
    {
        _toSend.Clear();
    }

    public void DispatchRequest(TKey key, TValue value)
    {
        List<Action<TValue>> callbacks;
        if (_waiting.TryGetValue(key, out callbacks))
        {
            // The entry is removed before callbacks run, so a callback that asks again for the
            // same key starts a new request.
            _waiting.Remove(key);
            foreach (var callback in callbacks)
            {
                callback(value);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A field that notifies on changes.
/// </summary>
public class ObservableField<T>
{
    public delegate void ChangedEventHandler(T value);

    private ChangedEventHandler Changed;
    
    private readonly Dictionary<object, List<ChangedEventHandler>> _lookup = new Dictionary<object, List<ChangedEventHandler>>();

    public ObservableField() {}

    public ObservableField(T value)
    {
        Value = value;
    }

    /// <summary>
    /// Set or get the value of the observable.
    /// Getter returns without event notification.
    /// Setter will invoke event notification iff new value differs from previous stored value.
    /// </summary>
    /// <returns>The current value of the observable.</returns>
    public T Value
    {
        set
        {
            // Uses default equality. Mutating a reference value in place and assigning it again
            // raises nothing; use ForceValue for that.
            if (!EqualityComparer<T>.Default.Equals(this._value, value))
            {
                this._value = value;
                this.OnChanged(this._value);
            }
        }

        get
        {
            return this._value;
        }
    }

    /// <summary>
    /// Set or get the value of the observable.
    /// Getter returns without event notification.
    /// Setter will always invoke event notification.
    /// </summary>
    public T ForceValue
    {
        get
        {
            return this._value;
        }

        set
        {
            this._value = value;
            this.OnChanged(this._value);
        }
    }

    /// <summary>
    /// With initValue true, the callback runs at once with the current value. Callbacks are grouped
    /// by Target for RemoveAllListeners. Static callbacks have a null Target and can only be
    /// removed with RemoveListener. Adding a callback twice subscribes it twice.
    /// </summary>
    public void AddListener(ChangedEventHandler callback, bool initValue = true)
    {
        Changed += callback;

        if (callback.Target != null)
        {
            if (!_lookup.ContainsKey(callback.Target))
            {
                _lookup.Add(callback.Target, new List<ChangedEventHandler>() { callback });
            }
            else
            {
                _lookup[callback.Target].Add(callback);
            }
        }

        if (initValue)
        {
            callback.Invoke(_value);
        }
    }

    /// <summary>
    /// Removes the target's whole lookup entry but unsubscribes only this callback. Its other
    /// callbacks stay subscribed and become invisible to RemoveAllListeners.
    /// </summary>
    public void RemoveListener(ChangedEventHandler callback)
    {
        if (callback.Target != null)
        {
            _lookup.Remove(callback.Target);
        }
        Changed -= callback;
    }

    /// <summary>
    /// An unknown target is ignored.
    /// </summary>
    public void RemoveAllListeners(object target)
    {
        List<ChangedEventHandler> callbacks;
        if (_lookup.TryGetValue(target, out callbacks))
        {
            _lookup.Remove(target);
            foreach (ChangedEventHandler callback in callbacks)
            {
                Changed -= callback;
            }
        }
    }

    private void OnChanged(T value)
    {
        if (Changed != null)
        {
            Changed(value);
        }
    }

    // The value which might trigger notifications
    private T _value;
}

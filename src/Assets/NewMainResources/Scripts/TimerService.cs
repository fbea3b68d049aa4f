/*
 * Broadcasts the current server time to subscribed callbacks once a second, with ticks aligned to
 * half a second past each full UTC second.
 */
using System;
using System.Collections.Generic;

public class TimerService : Singleton<TimerService>
{
    #region Variables

    private long _serverTime;
    
    /// <summary>
    /// Consumers
    /// </summary>
    private readonly List<Action<long>> _observers = new List<Action<long>>();

    #endregion

    public void Subscribe(Action<long> action, bool initializeValue = false)
    {
        _observers.Add(action);

        if (initializeValue)
        {
            // The new subscriber gets the last broadcast value at once, which is 0 before the
            // first tick.
            action(_serverTime);
        }
    }

    public void Unsubscribe(Action<long> action)
    {
        _observers.Remove(action);
    }

    private void Start()
    {
        // Fires every second, half a second after each full second
        var seconds = 1.5 - (DateTime.UtcNow.Ticks % TICKS_IN_SECOND) / (double) TICKS_IN_SECOND;
        // E.g. 0.3 s past a second gives a delay of 1.5 - 0.3 = 1.2 s, so the first tick lands at
        // .5 of the next second.
        InvokeRepeating("EverySecondUpdate", (float) seconds, 1);
    }
    
    private const long TICKS_IN_SECOND = TimeSpan.TicksPerSecond;
    
    private void EverySecondUpdate()
    {
        _serverTime = TimeUtils.GetCurrentServerTime();

        // Iterates over a copy so callbacks can subscribe or unsubscribe during the broadcast.
        foreach (var action in new List<Action<long>>(_observers))
        {
            action(_serverTime);
        }
    }
}

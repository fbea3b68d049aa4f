/*
 * Base for per-category analytics factories. Initialize records the session fields, and
 * SetSessionParameter adds or overrides more. CreateEvent builds an event of the subclass's
 * Category whose parameters are the session fields, then a timestamp, then the call's own pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AnalyticsEventFactory<T> : Singleton<T> where T : MonoBehaviour
{
    private readonly Dictionary<string, object> _sessionParameters = new Dictionary<string, object>();

    protected abstract string Category { get; }

    public void Initialize(int playerID, int affiliateID, string localeChain, string accessSource, string timeZone, uint newUserInfo, int gameNumber)
    {
        _sessionParameters["player_id"] = playerID;
        _sessionParameters["aff"] = affiliateID;
        _sessionParameters["locale"] = localeChain;
        _sessionParameters["access_source"] = accessSource;
        _sessionParameters["tz"] = timeZone;
        _sessionParameters["new_user_info"] = newUserInfo;
        _sessionParameters["game_number"] = gameNumber;
    }

    protected void SetSessionParameter(string key, object value)
    {
        _sessionParameters[key] = value;
    }

    protected AnalyticsEvent CreateEvent(string action, params (string key, object value)[] parameters)
    {
        var analyticsEvent = new AnalyticsEvent(Category, action);
        foreach (KeyValuePair<string, object> sessionParameter in _sessionParameters)
        {
            analyticsEvent.Parameters[sessionParameter.Key] = sessionParameter.Value;
        }
        analyticsEvent.Parameters["timestamp"] = TimeUtils.GetTimestampNow();
        // Later writes win. An own pair with the same name as a session field or "timestamp"
        // replaces it; for example, passing ("game_number", 5) overrides the value set by
        // Initialize.
        foreach ((string key, object value) in parameters)
        {
            analyticsEvent.Parameters[key] = value;
        }
        return analyticsEvent;
    }
}

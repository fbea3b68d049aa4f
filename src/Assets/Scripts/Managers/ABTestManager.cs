using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// The player's A/B test groups. The server sends them (EUCMD_ABTEST_INFO_GET → ABTestsMessageHandler) as a JSON
// object {"<test name>":"<group>",...}; the last groups are kept in PlayerPrefs "ABTests" for the next start.
public class ABTestManager : Singleton<ABTestManager>
{
    private const string PREFS_KEY = "ABTests";

    private readonly Dictionary<string, string> _groups = new Dictionary<string, string>();

    public void Initialize()
    {
        _groups.Clear();
        if (PlayerPrefs.HasKey(PREFS_KEY))
        {
            Parse(PlayerPrefs.GetString(PREFS_KEY));
        }
    }

    public void UpdateMobileABtests(string payload)
    {
        if (Parse(payload))
        {
            PlayerPrefs.SetString(PREFS_KEY, payload);
            PlayerPrefs.Save();
        }
    }

    private bool Parse(string json)
    {
        JObject tests;
        try
        {
            tests = JObject.Parse(json);
        }
        catch (JsonException ex)
        {
            Debug.LogWarning("ABTestManager: bad A/B tests: " + ex.Message);
            return false;
        }
        _groups.Clear();
        foreach (JProperty test in tests.Properties())
        {
            _groups[test.Name] = test.Value.Type == JTokenType.Null ? null : test.Value.ToString();
        }
        return true;
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

// One analytics event. Sent as JSON: {"category":"game","action":"hand_started","params":{"player_id":1,...}}
// (category from EventCategories; params hold the session fields of the factory plus the event's own).
public class AnalyticsEvent
{
    [JsonProperty("category")] public string Category;
    [JsonProperty("action")] public string Action;
    [JsonProperty("params")] public Dictionary<string, object> Parameters = new Dictionary<string, object>();

    public AnalyticsEvent(string category, string action)
    {
        Category = category;
        Action = action;
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }
}

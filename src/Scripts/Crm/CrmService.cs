/*
 * Requests the player's CRM promotions and delivers the parsed answer. Initialize stores the
 * profile values, RequestPromotionStatus sends them as a JSON game-logic message, and Parse turns
 * the JSON reply into Promotion objects and passes the list to OnPromotionsReceived. Initialize
 * has to run before a request; otherwise the message carries a null external_id, false flags and
 * 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// The player's CRM promotions. Asked with the game-logic message "crm_promotion_request"
// {"action":"status","external_id","paying_user","new_user_info","eligible_promo"}; the answer
// (GameLogicCrmPromotionInfoCommand) is JSON:
// {"promotions":[{"id","type":"news"|"window"|"first_time_offer","layout":"centered"|"right_aligned"|"left_aligned",
//   "header","short_description","long_description","background_url","start_timestamp","end_timestamp","timer_visible",
//   "buttons":[{"label","color","action":"claim"|"shop"|"url"|"close","url"}]}]}
public class CrmService : Singleton<CrmService>
{
    /// <summary>
    /// Fields missing from the JSON keep their defaults, so Buttons is an empty list when the reply
    /// has no "buttons" key.
    /// </summary>
    public class Promotion
    {
        [JsonProperty("id")] public int Id;
        [JsonProperty("type")] public string Type;
        [JsonProperty("layout")] public string Layout;
        [JsonProperty("header")] public string Header;
        [JsonProperty("short_description")] public string ShortDescription;
        [JsonProperty("long_description")] public string LongDescription;
        [JsonProperty("background_url")] public string BackgroundUrl;
        [JsonProperty("start_timestamp")] public long StartTimestamp;
        [JsonProperty("end_timestamp")] public long EndTimestamp;
        [JsonProperty("timer_visible")] public bool TimerVisible;
        [JsonProperty("buttons")] public List<PromotionButton> Buttons = new List<PromotionButton>();
    }

    public class PromotionButton
    {
        [JsonProperty("label")] public string Label;
        [JsonProperty("color")] public string Color;
        [JsonProperty("action")] public string Action;
        [JsonProperty("url")] public string Url;
    }

    private class PromotionList
    {
        [JsonProperty("promotions")] public List<Promotion> Promotions = new List<Promotion>();
    }

    /// <summary>
    /// A plain delegate field, so assigning with = replaces any earlier handler, while += adds one.
    /// </summary>
    public Action<List<Promotion>> OnPromotionsReceived;

    private string _externalId;
    private bool _payingUser;
    private uint _newUserInfo;
    private bool _eligiblePromo;

    public void Initialize(string externalId, bool payingUser, uint newUserInfo, bool eligiblePromo)
    {
        _externalId = externalId;
        _payingUser = payingUser;
        _newUserInfo = newUserInfo;
        _eligiblePromo = eligiblePromo;
    }

    public void RequestPromotionStatus()
    {
        // The anonymous type's member names become the JSON keys exactly as written.
        string data = JsonConvert.SerializeObject(new
        {
            action = "status",
            external_id = _externalId,
            paying_user = _payingUser,
            new_user_info = _newUserInfo,
            eligible_promo = _eligiblePromo
        });
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("crm_promotion_request", data);
    }

    /// <summary>
    /// An object with no "promotions" key still reaches the handler, as an empty list, because
    /// PromotionList starts with one.
    /// </summary>
    public void Parse(string payload)
    {
        PromotionList list;
        try
        {
            list = JsonConvert.DeserializeObject<PromotionList>(payload);
        }
        catch (JsonException ex)
        {
            Debug.LogWarning("CrmService: bad promotion info: " + ex.Message);
            return;
        }
        // A payload of the JSON literal null deserializes to a null list and is dropped without
        // any callback.
        if (list != null && list.Promotions != null && OnPromotionsReceived != null)
        {
            OnPromotionsReceived(list.Promotions);
        }
    }
}

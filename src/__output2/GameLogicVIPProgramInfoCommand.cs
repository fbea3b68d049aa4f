/*
 * Applies the player's current VIP status from a JSON object. Execute passes the deserialized
 * VIPProgramInfo to VIPManager, then copies level, points and the points needed for the level into
 * the dashboard VIP model and raises OnDataChanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameLogicVIPProgramInfoCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        VIPProgramInfo data = JsonConvert.DeserializeObject<VIPProgramInfo>(payload);
        Singleton<VIPManager>.Instance.UpdateVIPStatus(data);
        UpdateVipProgramModel(data, Singleton<DashboardModelsContainer>.Instance.VipProgramModel);
    }

    private static void UpdateVipProgramModel(VIPProgramInfo status, VipProgramModel model)
    {
        model.VipLevel = status.CurrentLevel;
        model.CurrentPoints = status.Points;
        model.LevelPoints = status.PointRequired;
        // The flag is true only when at least one prize is pending: two entries give true, while
        // null or an empty array give false.
        model.ClaimPrizes = status.Prizes != null && status.Prizes.Count > 0;
        if (model.OnDataChanged != null)
        {
            model.OnDataChanged();
        }
    }
}

public class VIPProgramInfo
{
    [JsonProperty("current_level")] public int CurrentLevel;
    [JsonProperty("points")] public int Points;
    [JsonProperty("points_required")] public int PointRequired;
    [JsonProperty("points_total")] public int PointsTotal;
    [JsonProperty("prizes")] public List<VIPPrizeType> Prizes;
}

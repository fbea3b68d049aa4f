/*
 * Takes a JSON array of VIP level configs and builds the dashboard's per-level VIP list from it.
 * Execute deserializes the payload and stores the raw list on the VIPManager singleton. It then
 * creates one LevelInfo per config, in payload order, so a level's index in LevelsInfo matches its
 * position in the array. The new list replaces LevelsInfo before OnConfigReady is raised.
 * VIPProgramConfig supplies the JSON key names the deserializer maps onto its fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameLogicVIPProgramConfigCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        List<VIPProgramConfig> data = JsonConvert.DeserializeObject<List<VIPProgramConfig>>(payload);
        Singleton<VIPManager>.Instance.Configs = data;
        UpdateVipProgramModel(data, Singleton<DashboardModelsContainer>.Instance.VipProgramModel);
    }

    private static void UpdateVipProgramModel(List<VIPProgramConfig> configs, VipProgramModel model)
    {
        List<VipProgramModel.LevelInfo> list = new List<VipProgramModel.LevelInfo>();
        foreach (VIPProgramConfig config in configs)
        {
            VipProgramModel.LevelInfo info = new VipProgramModel.LevelInfo();
            // Only the mobile happy-hours percentage reaches the model; HappyHoursPercent is
            // parsed but not copied here.
            info.HappyHoursPercent = config.HappyHoursPercentMobile;
            info.DailyBonusFactor = config.ProgressiveBonusFactor;
            info.MissionsFactor = config.MissionPrizeFactor;
            info.GrindCaseFactor = config.GrindCaseFactor;
            if (config.Prizes != null)
            {
                foreach (VIPPrizeType prize in config.Prizes)
                {
                    // Only the first prize typed "gc" sets LevelBonus; if there is no such prize,
                    // LevelBonus keeps its default.
                    if (prize.Type == "gc")
                    {
                        info.LevelBonus = prize.Value;
                        break;
                    }
                }
            }
            // Only the first jackpot arena is used; a null or empty list leaves FreeArenaName
            // unset.
            if (config.JackpotArena != null && config.JackpotArena.Count > 0)
            {
                info.FreeArenaName = config.JackpotArena[0].Arena;
            }
            list.Add(info);
        }
        // The whole list is assigned before the callback fires, so listeners always see every
        // level at once.
        model.LevelsInfo = list;
        if (model.OnConfigReady != null)
        {
            model.OnConfigReady();
        }
    }
}

public class VIPProgramConfig
{
    [JsonProperty("grind_case_factor")] public float GrindCaseFactor;
    [JsonProperty("happy_hours_percent")] public int HappyHoursPercent;
    [JsonProperty("happy_hours_percent_mobile")] public int HappyHoursPercentMobile;
    [JsonProperty("mission_prize_factor")] public float MissionPrizeFactor;
    [JsonProperty("points_required")] public long PointsRequired;
    [JsonProperty("prizes")] public List<VIPPrizeType> Prizes;
    [JsonProperty("jackpot_arena")] public List<VIPJackpotArena> JackpotArena;
    [JsonProperty("progressive_bonus_factor")] public float ProgressiveBonusFactor;
}

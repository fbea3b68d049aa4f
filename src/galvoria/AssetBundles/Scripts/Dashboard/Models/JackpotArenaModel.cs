/*
 * Holds jackpot arena configuration, which is an ordered list of arena type names plus, for each
 * type, a list of round configs, and answers lookups over it. Several lookups read the lists of
 * the JackpotArenaModel held by DashboardModelsContainer's singleton rather than this object's own
 * fields, so they give the same answers on any instance. Template ids are found by scanning types
 * in JackpotArenaTypes order and then rounds in list order, and the first match wins.
 * GetStartArenaType picks an arena type index from the tickets, gold and game chips held by
 * PlayerManager.
 */
using System.Collections.Generic;

public class JackpotArenaModel : Model
{
    public ObservableField<bool> Active = new ObservableField<bool>();
    /// <summary>
    /// Order matters here: lookups scan types in this order, and GetStartArenaType returns an index
    /// into this list.
    /// </summary>
    public List<string> JackpotArenaTypes = new List<string>();
    /// <summary>
    /// Holds the round configs for each arena type in order; a config's position serves as its
    /// round in GetAvailableArenaList and GetJackpotArenaNextRoundConfig.
    /// </summary>
    public Dictionary<string, List<JackpotArenaConfig>> JackpotArenaTypeConfig = new Dictionary<string, List<JackpotArenaConfig>>();
    public Dictionary<string, long> JackpotArenaBonusTypeConfig = new Dictionary<string, long>();

    /// <summary>
    /// Returns null when no type's list contains the template id.
    /// </summary>
    public JackpotArenaConfig GetJackpotArenaConfig(int templateId)
    {
        foreach (var arenaType in Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes)
        { 
            List<JackpotArenaConfig> arenaConfig;
            if (!Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(arenaType, out arenaConfig))
            {
                continue;
            }

            for (var jackpotArenaConfigIndex = 0; jackpotArenaConfigIndex < arenaConfig.Count; jackpotArenaConfigIndex++)
            {
                var jackpotArenaConfig = arenaConfig[jackpotArenaConfigIndex];
                if (jackpotArenaConfig.TemplateId == templateId)
                {
                    return jackpotArenaConfig;
                }
            }
        }

        return null;
    }

    public JackpotArenaConfig GetJackpotArenaNextRoundConfig(int templateId)
    {
        foreach (var arenaType in Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes)
        { 
            List<JackpotArenaConfig> arenaConfig;
            if (!Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(arenaType, out arenaConfig))
            {
                continue;
            }

            for (var jackpotArenaConfigIndex = 0; jackpotArenaConfigIndex < arenaConfig.Count; jackpotArenaConfigIndex++)
            {
                var jackpotArenaConfig = arenaConfig[jackpotArenaConfigIndex];
                // Returns the entry after the match in the same type's list; a match at the last
                // entry returns nothing and the search goes on through the remaining types, ending
                // in null if nothing follows.
                if (jackpotArenaConfig.TemplateId == templateId && jackpotArenaConfigIndex + 1 < arenaConfig.Count)
                {
                    return arenaConfig[jackpotArenaConfigIndex + 1];
                }
            }
        }

        return null;
    }

    public List<long> GetPrizesList(int templateId)
    {
        var ret = new List<long>();
        // An unknown template gives an empty list, and the prizes are copied into a new list so
        // callers can change it without touching config.Prizes.
        var config = GetJackpotArenaConfig(templateId);
        if (config != null)
        {
            foreach (var prize in config.Prizes)
            {
                ret.Add(prize);
            }
        }
        return ret;
    }

    public List<JackpotArenaConfig> GetAvailableArenaList(int templateId, long currentGamechips, int currentGold)
    {
        var ret = new List<JackpotArenaConfig>();
        // The current config's Round picks the same position in every type. For example, Round 1
        // checks arenaConfig[1] of each type and skips types with one config or fewer.
        var currentConfig = GetJackpotArenaConfig(templateId);

        foreach (var arenaType in Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes)
        { 
            List<JackpotArenaConfig> arenaConfig;
            if (!Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(arenaType, out arenaConfig))
            {
                continue;
            }

            if (currentConfig.Round >= arenaConfig.Count)
            {
                continue;
            }

            var config = arenaConfig[currentConfig.Round];

            // && binds tighter than ||, so the check reads (gc and affordable with game chips) or
            // (gift_points and affordable with gold); any other buy-in type is never added.
            if (config.BuyinType == "gc" && 
                config.BuyinValue <= currentGamechips || 
                config.BuyinType == "gift_points" && 
                config.BuyinValue <= currentGold)
            {
                ret.Add(config);
            }
        }

        return ret;
    }

    public List<int> GetTemplateIDList(string arenaType)
    {
        var ret = new List<int>();
        // An unknown type returns an empty list; otherwise the type's template ids come back in
        // round order.
        if (JackpotArenaTypes.IndexOf(arenaType) > -1)
        {
            for (int i = 0; i < JackpotArenaTypeConfig[arenaType].Count; i++)
            {
                ret.Add(JackpotArenaTypeConfig[arenaType][i].TemplateId);
            }
        }
        return ret;
    }

    public int GetStartArenaType()
    {
        var jackpotArenaTypesCount = JackpotArenaTypes.Count;
        var ticketCountList = new List<int>();
        // Adds one ticket count for each type named golden, silver or bronze, in list order.
        for (int i = 0; i < jackpotArenaTypesCount; i++)
        {
            switch (JackpotArenaTypes[i])
            {
                case "golden": 
                    ticketCountList.Add(Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.GoldenArenaTickets.Value);
                    break;
                case "silver":
                    ticketCountList.Add(Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.SilverArenaTickets.Value);
                    break;
                case "bronze":
                    ticketCountList.Add(Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.BronzeArenaTickets.Value);
                    break;
            }
        }
        
        var availableTicketIndex = -1;
        var availableGiftPointsIndex = -1;
        var availableGamechipsIndex = -1;
        // Walks from the last index down to index 1, and each kind keeps its first hit because i
        // only decreases. For example, hits at 3 and then 1 keep 3.
        for (int i = jackpotArenaTypesCount - 1; i > 0; i--)
        {
            var jackpotArenaName = JackpotArenaTypes[i];
            var arenaConfig = new List<JackpotArenaConfig>();
            if (!Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(jackpotArenaName, out arenaConfig))
            {
                continue;
            }
            if (arenaConfig.Count <= 1)
            {
                continue;
            }
            var firstConfig = arenaConfig[0];
            var nextConfig = arenaConfig[1];
            // Only an active second config (index 1) is considered; it decides ticket and
            // gift-point eligibility, while the first config decides game-chip eligibility.
            if (!nextConfig.IsActive)
            {
                continue;
            }
            if (i > availableTicketIndex && nextConfig.ArenaType == jackpotArenaName && ticketCountList[i] > 0)
            {
                availableTicketIndex = i;
            }
            if (i > availableGiftPointsIndex && nextConfig.BuyinType == "gift_points" && 
                nextConfig.BuyinValue <= Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.Value)
            {
                availableGiftPointsIndex = i;
            }
            if (i > availableGamechipsIndex && firstConfig.BuyinType == "gc" && 
                firstConfig.BuyinValue <= Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value)
            {
                availableGamechipsIndex = i;
            }
        }

        // Priority goes to tickets, then gift points, then game chips, otherwise 0. For example, a
        // ticket hit at 2 and a game-chip hit at 1 give 2.
        var startArenaType = availableTicketIndex > -1 ? availableTicketIndex : 
                             availableGiftPointsIndex > -1 ? availableGiftPointsIndex : 
                             availableGamechipsIndex > -1 ? availableGamechipsIndex: 
                             0;
        return startArenaType;
    }
}

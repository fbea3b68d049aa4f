/*
 * Rebuilds jackpot arena data from a server list of arenas and their rounds. The arena model's
 * type list and per-arena round configs are cleared and refilled. The PlayModel's arena order,
 * prize pool and open/close times are reset from the list, and the ChooseArenaModel takes the
 * closing time of the arena it shows. Every round also triggers a tournament details request for
 * its template.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public static class GameLogicJackpotArenaInfoCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        List<JackpotArenaInfo> arenas = JsonConvert.DeserializeObject<List<JackpotArenaInfo>>(payload);
        UpdateJackpotArenaInfo(arenas);
        UpdatePlayModel(arenas, Singleton<DashboardModelsContainer>.Instance.PlayModel);
        UpdateChooseArenaModel(arenas, Singleton<DashboardModelsContainer>.Instance.ChooseArenaModel);
    }

    private static void UpdateJackpotArenaInfo(List<JackpotArenaInfo> jackpotArenaInfo)
    {
        // Both collections are cleared first, so arenas the server no longer sends disappear
        // instead of lingering.
        Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.Clear();
        Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.Clear();
        foreach (JackpotArenaInfo arenaInfo in jackpotArenaInfo)
        {
            List<JackpotArenaConfig> configs = new List<JackpotArenaConfig>();
            // Round numbers come from each round's position in the payload's rounds array,
            // starting at 0.
            int round = 0;
            foreach (JackpotArenaRoundInfo roundInfo in arenaInfo.rounds)
            {
                JackpotArenaConfig config = new JackpotArenaConfig();
                config.Round = round;
                config.BuyinType = roundInfo.buyin_type;
                config.BuyinValue = roundInfo.buyin_value;
                config.Prizes = new List<long>();
                // Prizes are copied element by element into a new list, so the config does not
                // hold the deserialized array.
                foreach (long prize in roundInfo.prizes)
                {
                    config.Prizes.Add(prize);
                }
                config.TemplateId = roundInfo.template_id;
                config.ArenaType = arenaInfo.arena;
                // Arena-level fields are repeated on every round's config.
                config.IsActive = arenaInfo.is_active;
                config.StartingTimestamp = arenaInfo.start_timestamp;
                config.ClosingTimestamp = arenaInfo.end_timestamp;
                configs.Add(config);
                round++;

                // Each round's template id is resolved to a tournament so that tournament's
                // details can be requested.
                TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentDataByTemplateId(roundInfo.template_id);
                Singleton<TournamentsManager>.Instance.RequestTournamentDetails(tournamentData.TournamentID);
            }
            Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.Add(arenaInfo.arena);
            Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.Add(arenaInfo.arena, configs);
        }
        Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.ForceValue = true;
    }

    private static void UpdatePlayModel(List<JackpotArenaInfo> jackpotArenaInfo, PlayModel model)
    {
        // ArenaOrder is rebuilt in payload order.
        model.ArenaOrder.Clear();
        foreach (JackpotArenaInfo arenaInfo in jackpotArenaInfo)
        {
            model.ArenaOrder.Add(arenaInfo.arena);
            PlayArenaButtonModel button = model.GetArenaButtonModel(arenaInfo.arena);
            // The max prize pool is the largest prize of the round at index 1, or 0 when there are
            // fewer than two rounds. For example, prizes {100, 500, 250} give 500.
            button.MaxPrizePool = arenaInfo.rounds != null && arenaInfo.rounds.Length >= 2 ? arenaInfo.rounds[1].prizes.Max() : 0L;
            button.OpenTimestamp = arenaInfo.start_timestamp;
            button.CloseTimestamp = arenaInfo.end_timestamp;
        }
        if (model.OnArenaInfoUpdated != null)
        {
            model.OnArenaInfoUpdated.Invoke();
        }
    }

    /// <summary>
    /// Only the closing time is copied; when several entries share the model's arena name, the last
    /// one wins.
    /// </summary>
    private static void UpdateChooseArenaModel(List<JackpotArenaInfo> jackpotArenaInfo, ChooseArenaModel model)
    {
        foreach (JackpotArenaInfo arenaInfo in jackpotArenaInfo)
        {
            if (model.ArenaName == arenaInfo.arena)
            {
                model.CloseTimestamp = arenaInfo.end_timestamp;
            }
        }
    }

    private class JackpotArenaInfo
    {
        public string arena;
        public JackpotArenaRoundInfo[] rounds;
        public bool is_active;
        public long start_timestamp;
        public long end_timestamp;
    }

    private class JackpotArenaRoundInfo
    {
        public string buyin_type;
        public long buyin_value;
        public long[] prizes;
        public int template_id;
    }
}

/*
 * Maps Play-tab positions to arena names and starts an arena. PlayArena copies the arena's round
 * configs into the shared ChooseArenaModel. It merges in ticket and free-entry data from the
 * arena's button model and prize lists from tournament data, then notifies listeners and shows the
 * sub-view.
 */
using System.Collections.Generic;

public static class PlayArenaUtilities
{
    private static readonly string[] DEFAULT_ARENAS = { "bronze", "silver", "golden" };

    /// <summary>The arena shown at a position of the Play tab: the known arena types in order, else the default names.</summary>
    public static string DefaultArena(int index)
    {
        List<string> types = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes;
        if (index >= 0 && index < types.Count)
            return types[index];
        // With no known types, index 1 gives "silver", 7 clamps to "golden", and -2 clamps to
        // "bronze".
        return DEFAULT_ARENAS[index < 0 ? 0 : System.Math.Min(index, DEFAULT_ARENAS.Length - 1)];
    }

    /// <summary>Fills ChooseArenaModel with the arena's rounds (preliminary, arena) and opens the Choose Arena sub-view.</summary>
    public static void PlayArena(string arena)
    {
        DashboardModelsContainer models = Singleton<DashboardModelsContainer>.Instance;
        // An arena with no config, or with fewer than two rounds, is ignored and nothing opens.
        if (!models.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(arena, out List<JackpotArenaConfig> configs) || configs.Count < 2)
            return;
        // GetArenaButtonModel creates an empty model when none exists, so button is never null
        // here.
        PlayArenaButtonModel button = models.PlayModel.GetArenaButtonModel(arena);
        ChooseArenaModel model = models.ChooseArenaModel;
        model.ArenaName = arena;
        // The model's closing time comes from the first config only.
        model.CloseTimestamp = configs[0].ClosingTimestamp;
        model.Rounds.Clear();
        foreach (JackpotArenaConfig config in configs)
        {
            // Only round 1 may use tickets or free entry; other rounds get zero tickets. Every
            // round still carries the same free-entry timestamp.
            bool arenaRound = config.Round == 1;
            TournamentData tournament = Singleton<TournamentsManager>.Instance.GetTournamentDataByTemplateId(config.TemplateId);
            model.Rounds.Add(new ChooseArenaButtonModel
            {
                TemplateId = config.TemplateId,
                BuyinType = config.BuyinType,
                BuyinValue = config.BuyinValue,
                Prizes = tournament != null && tournament.PrizesList != null ? ChooseArenaController.BuildPrizeList(config.TemplateId, tournament.PrizesList) : null,
                CanUseTickets = arenaRound,
                TicketsCount = arenaRound ? button.TicketsCount : 0,
                CanHaveFreeEntry = arenaRound && button.CanHaveFreeEntry,
                FreeEntryTimestamp = button.FreeEntryTimestamp
            });
            // If the prize list is not loaded yet, the round is added with null Prizes and the
            // details are requested.
            if (tournament != null && tournament.PrizesList == null)
                Singleton<TournamentsManager>.Instance.RequestTournamentDetails(tournament.TournamentID);
        }
        if (model.OnArenaChanged != null) model.OnArenaChanged();
        Singleton<ViewsManager>.Instance.ShowChooseArenaSubView();
    }
}

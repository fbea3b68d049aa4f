/*
 * Tracks per-table hand counts and pending player actions so game-stop events can report hands
 * played and whether sit-out was chosen in advance. StartNewHand and UpdateSourceData feed the two
 * maps, the Create methods read them, and CloseTable clears both for the table.
 */
using System.Collections.Generic;

public class EFGameStop : AnalyticsEventFactory<EFGameStop>
{
    private readonly Dictionary<int, int> _handsPlayed = new Dictionary<int, int>();
    private readonly Dictionary<int, HashSet<TablePlayerActionType>> _pendingActions = new Dictionary<int, HashSet<TablePlayerActionType>>();

    protected override string Category => EventCategories.GAME_STOP;

    public void StartNewHand(int tableID)
    {
        int hands;
        // A missing table leaves hands at 0, so the first hand stores 1.
        _handsPlayed.TryGetValue(tableID, out hands);
        _handsPlayed[tableID] = hands + 1;
    }

    public void UpdateSourceData(int tableID, TablePlayerActionType actionType, bool active)
    {
        HashSet<TablePlayerActionType> actions;
        if (!_pendingActions.TryGetValue(tableID, out actions))
        {
            actions = new HashSet<TablePlayerActionType>();
            _pendingActions[tableID] = actions;
        }
        if (active)
        {
            // The set ignores repeats, so activating the same action twice needs only one
            // deactivation.
            actions.Add(actionType);
        }
        else
        {
            actions.Remove(actionType);
        }
    }

    public void CloseTable(int tableID)
    {
        // Build the close_table event before calling this, or it reports 0 hands played.
        _handsPlayed.Remove(tableID);
        _pendingActions.Remove(tableID);
    }

    public AnalyticsEvent CreateCloseTableEvent(int tableID, string source, bool allTables)
    {
        return CreateEvent("close_table", ("table_id", tableID), ("source", source), ("all_tables", allTables), ("hands_played", HandsPlayed(tableID)));
    }

    public AnalyticsEvent CreateSitOutEvent(int tableID)
    {
        HashSet<TablePlayerActionType> actions;
        // A pending SIT_OUT is reported as "settings", and anything else as "button".
        bool planned = _pendingActions.TryGetValue(tableID, out actions) && actions.Contains(TablePlayerActionType.SIT_OUT);
        return CreateEvent("sit_out", ("table_id", tableID), ("source", planned ? "settings" : "button"), ("hands_played", HandsPlayed(tableID)));
    }

    public AnalyticsEvent CreateTournamentEndEvent(TournamentResults results, int templateID, int tournamentID)
    {
        // Only the game-chip prize is reported.
        return CreateEvent("tournament_end", ("tournament_id", tournamentID), ("template_id", templateID), ("place", results.CurrentPlace),
            ("prize", results.GetPrize(TournamentPrizeType.ETP_GAME_CHIPS)));
    }

    public AnalyticsEvent CreateJackpotArenaEndEvent(JackpotArenaConfig arenaConfig, long prize)
    {
        return CreateEvent("jackpot_arena_end", ("arena", arenaConfig.ArenaType), ("round", arenaConfig.Round), ("template_id", arenaConfig.TemplateId), ("prize", prize));
    }

    private int HandsPlayed(int tableID)
    {
        int hands;
        return _handsPlayed.TryGetValue(tableID, out hands) ? hands : 0;
    }
}

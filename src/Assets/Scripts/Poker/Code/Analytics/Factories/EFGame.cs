/*
 * Keeps per-table hand state for game analytics and turns it into hand_started, hand_ended and
 * hand_action events. Table code feeds the state through the setters and the Update and Add
 * methods; entries are keyed by TableID and created on first use. StartNewHand rolls the last
 * known stack into the starting stack and zeroes the per-hand totals. Every table event carries
 * the base fields from CreateTableEvent, and hand_ended adds the accumulated money figures.
 * CloseTable drops the entry, so a later call for that table starts again from defaults.
 */
using System.Collections.Generic;

public class EFGame : AnalyticsEventFactory<EFGame>
{
    /// <summary>
    /// Mutable snapshot for one table; HeroSlotID stays -1 and LastRaiseInputMethod stays "button"
    /// until they are set.
    /// </summary>
    private class TableHandData
    {
        public int TournamentID;
        public int TournamentTemplateID;
        public string GameMode;
        public int HeroSlotID = -1;
        public string HandID;
        public long SmallBlind;
        public long BigBlind;
        public long StackStart;
        public long Stack;
        public long Pot;
        public long Winnings;
        public long TotalRake;
        public long HSMRake;
        public string LastRaiseInputMethod = "button";
    }

    private readonly Dictionary<int, TableHandData> _tables = new Dictionary<int, TableHandData>();

    protected override string Category => EventCategories.GAME;

    /// <summary>
    /// Lazily creates the entry so every setter and event builder works on any table; table must
    /// not be null here.
    /// </summary>
    private TableHandData GetTableData(GameTableLogic table)
    {
        TableHandData data;
        if (!_tables.TryGetValue(table.TableID, out data))
        {
            data = new TableHandData();
            _tables[table.TableID] = data;
        }
        return data;
    }

    public void SetTournamentID(GameTableLogic table, int tournamentID)
    {
        GetTableData(table).TournamentID = tournamentID;
    }

    public void SetTournamentTemplateID(GameTableLogic table, int templateID)
    {
        GetTableData(table).TournamentTemplateID = templateID;
    }

    public void UpdateGameConfig(GameTableLogic table, GameInterfaceConfig config, int heroSlotID)
    {
        TableHandData data = GetTableData(table);
        data.GameMode = config.GameMode.ToString();
        data.HeroSlotID = heroSlotID;
    }

    public void UpdateGameStatus(GameTableLogic table)
    {
        TableHandData data = GetTableData(table);
        data.SmallBlind = table.SmallBlind;
        data.BigBlind = table.BigBlind;
    }

    public void StartNewHand(GameTableLogic table, HandHistory handHistory)
    {
        TableHandData data = GetTableData(table);
        data.HandID = handHistory.ID;
        // The starting stack of a hand is whatever UpdateStack last stored, so the final stack of
        // the previous hand carries over.
        data.StackStart = data.Stack;
        data.Pot = 0;
        data.Winnings = 0;
        data.TotalRake = 0;
        data.HSMRake = 0;
    }

    public void UpdateStack(GameTableLogic table, long stackBeforeBets, long stack)
    {
        TableHandData data = GetTableData(table);
        // Before the first hand on a table HandID is null, so each update also moves the starting
        // stack; e.g. UpdateStack(1000, 900) gives StackStart 1000 and Stack 900, and a following
        // StartNewHand sets StackStart to 900.
        if (data.HandID == null)
        {
            data.StackStart = stackBeforeBets;
        }
        data.Stack = stack;
    }

    public void AddPot(GameTableLogic table, long amount)
    {
        // Pot and winnings accumulate within a hand, while the rake setters overwrite.
        GetTableData(table).Pot += amount;
    }

    public void AddWinnings(GameTableLogic table, long amount)
    {
        GetTableData(table).Winnings += amount;
    }

    public void SetTotalRake(GameTableLogic table, long rake)
    {
        GetTableData(table).TotalRake = rake;
    }

    public void SetHSMRake(GameTableLogic table, long rake)
    {
        GetTableData(table).HSMRake = rake;
    }

    public void SetLastRaiseInputMethod(GameTableLogic table, string inputMethod)
    {
        GetTableData(table).LastRaiseInputMethod = inputMethod;
    }

    public void CloseTable(GameTableLogic table)
    {
        // Accepts null, unlike the other per-table methods.
        if (table != null)
        {
            _tables.Remove(table.TableID);
        }
    }

    public AnalyticsEvent CreateHandStartedEvent(GameTableLogic table)
    {
        return CreateTableEvent("hand_started", table);
    }

    public AnalyticsEvent CreateHandEndedEvent(GameTableLogic table)
    {
        TableHandData data = GetTableData(table);
        AnalyticsEvent analyticsEvent = CreateTableEvent("hand_ended", table);
        analyticsEvent.Parameters["pot"] = data.Pot;
        analyticsEvent.Parameters["winnings"] = data.Winnings;
        analyticsEvent.Parameters["stack_start"] = data.StackStart;
        analyticsEvent.Parameters["stack"] = data.Stack;
        analyticsEvent.Parameters["total_rake"] = data.TotalRake;
        analyticsEvent.Parameters["hsm_rake"] = data.HSMRake;
        return analyticsEvent;
    }

    public AnalyticsEvent CreateHandActionEvent(GameTableLogic table, PokerQueryType action, long amount = 0L, bool preAction = false)
    {
        if (table == null)
        {
            // AnalyticsManager.Send skips a null event.
            return null;
        }
        AnalyticsEvent analyticsEvent = CreateTableEvent("hand_action", table);
        // Enum names are lowercased, so RAISE is sent as "raise".
        analyticsEvent.Parameters["action_type"] = action.ToString().ToLowerInvariant();
        analyticsEvent.Parameters["amount"] = amount;
        analyticsEvent.Parameters["pre_action"] = preAction;
        if (action == PokerQueryType.RAISE)
        {
            // Only raises carry the input method, taken from the last SetLastRaiseInputMethod call
            // for this table.
            analyticsEvent.Parameters["input_method"] = GetTableData(table).LastRaiseInputMethod;
        }
        return analyticsEvent;
    }

    public AnalyticsEvent CreateChangeTableEvent(string source)
    {
        return CreateEvent("change_table", ("source", source));
    }

    public AnalyticsEvent CreateRebuyEvent(int tableID, long amount, long smallBlind)
    {
        return CreateEvent("rebuy", ("table_id", tableID), ("amount", amount), ("small_blind", smallBlind));
    }

    public AnalyticsEvent CreateRebuyAddonEvent(int tournamentID, string type, long cost, int chips, string source)
    {
        return CreateEvent("tournament_" + type, ("tournament_id", tournamentID), ("cost", cost), ("chips", chips), ("source", source));
    }

    private AnalyticsEvent CreateTableEvent(string action, GameTableLogic table)
    {
        TableHandData data = GetTableData(table);
        // hand_id is null until StartNewHand has run for this table, and the tournament fields
        // stay 0 until their setters are called.
        return CreateEvent(action, ("table_id", table.TableID), ("hand_id", data.HandID), ("game_type", table.GameType.ToString()),
            ("game_mode", data.GameMode), ("hero_slot", data.HeroSlotID), ("small_blind", data.SmallBlind), ("big_blind", data.BigBlind),
            ("tournament_id", data.TournamentID), ("template_id", data.TournamentTemplateID));
    }
}

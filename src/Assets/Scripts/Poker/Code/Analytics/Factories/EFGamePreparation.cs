/// <summary>
/// Builds game-preparation events for the lobby, sitting down, choosing stakes and joining
/// tournaments or arenas. The bankroll event is not sent directly. It goes through the
/// BankrollEventData held here, which waits until all five of its ready flags are true and then
/// sends at most once.
/// </summary>
public class EFGamePreparation : AnalyticsEventFactory<EFGamePreparation>
{
    protected override string Category => EventCategories.GAME_PREPARATION;

    /// <summary>
    /// Setting the ready flags on this object is what triggers the bankroll event.
    /// </summary>
    public BankrollEventData BankrollEventData { get; } = new BankrollEventData();

    public AnalyticsEvent CreateBankrollEvent(BankrollEventData data)
    {
        // Only FreeTicket comes from the passed data; the chip count is read from the player
        // manager when the event is built.
        return CreateEvent("bankroll", ("gamechips", Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value), ("free_ticket", data.FreeTicket));
    }

    public AnalyticsEvent CreateMainLobbyScreenEvent()
    {
        return CreateEvent("main_lobby_screen");
    }

    public AnalyticsEvent CreateSitDownEvent(int tableID)
    {
        return CreateEvent("sit_down", ("table_id", tableID));
    }

    public AnalyticsEvent CreateStakesChosenEvent(bool autoStakes, int openTablesCount, GameType gameType, long smallBlind)
    {
        return CreateEvent("stakes_chosen", ("auto_stakes", autoStakes), ("open_tables", openTablesCount), ("game_type", gameType.ToString()), ("small_blind", smallBlind));
    }

    public AnalyticsEvent CreateTournamentEvent(string action, TournamentsViewListItemModel tournament, string source)
    {
        // The action becomes part of the name, so action "join" yields tournament_join.
        return CreateEvent("tournament_" + action, ("tournament_id", tournament.TournamentID), ("template_id", tournament.TemplateID),
            ("buy_in", tournament.BuyIn), ("players", tournament.PlayersSigned), ("source", source));
    }

    public AnalyticsEvent CreateJackpotArenaEvent(JackpotArenaConfig arenaConfig, bool freeEntry, bool freeTicketAvailable, bool ticketGame, string source)
    {
        return CreateEvent("jackpot_arena_join", ("arena", arenaConfig.ArenaType), ("round", arenaConfig.Round), ("template_id", arenaConfig.TemplateId),
            ("buy_in_type", arenaConfig.BuyinType), ("buy_in", arenaConfig.BuyinValue), ("free_entry", freeEntry), ("free_ticket_available", freeTicketAvailable),
            ("ticket", ticketGame), ("source", source));
    }
}

public class BankrollEventData
{
    /// <summary>
    /// _sent latches after the first send, so toggling flags again never repeats the event.
    /// </summary>
    private bool _gamechipsReady, _goldReady, _ticketsReady, _vipReady, _freeTicketReady, _sent;

    /// <summary>
    /// Read at send time, so it must be set before the last ready flag turns true.
    /// </summary>
    public bool FreeTicket;

    /// <summary>
    /// Every setter re-checks the send condition, so the order in which the flags arrive does not
    /// matter.
    /// </summary>
    public bool GamechipsReady { get => _gamechipsReady; set { _gamechipsReady = value; TrySend(); } }
    public bool GoldReady { get => _goldReady; set { _goldReady = value; TrySend(); } }
    public bool TicketsReady { get => _ticketsReady; set { _ticketsReady = value; TrySend(); } }
    public bool VipReady { get => _vipReady; set { _vipReady = value; TrySend(); } }
    public bool FreeTicketReady { get => _freeTicketReady; set { _freeTicketReady = value; TrySend(); } }

    private void TrySend()
    {
        if (_sent || !(_gamechipsReady && _goldReady && _ticketsReady && _vipReady && _freeTicketReady))
        {
            return;
        }
        _sent = true;
        // Built through the singleton factory, not through whichever factory owns this data.
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateBankrollEvent(this));
    }
}

public class EFGamePreparation : AnalyticsEventFactory<EFGamePreparation>
{
    protected override string Category => EventCategories.GAME_PREPARATION;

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

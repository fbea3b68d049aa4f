/*
 * Updates the player's token balances from a token message. Fixed keys set gold and the three
 * arena ticket counts on the player's money info, and both bankroll flags are marked ready. Then
 * every "poker_ticket_<id>_arena" token updates the matching play button, and the chosen arena's
 * count goes to all of its round buttons. Each model raises its tickets callback afterwards.
 */
using System;
using System.IO;

public class GameTokensMessageHandler : MessageHandler
{
    public GameTokensMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);
        PlayerGameTokens tokens = new PlayerGameTokens();
        tokens.Deserialize(reader);

        // Gold is read from the "gift_points" token, not from a key named gold.
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.Value = tokens.GetValue("gift_points");
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.BronzeArenaTickets.Value = tokens.GetValue("poker_ticket_bronze_arena");
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.SilverArenaTickets.Value = tokens.GetValue("poker_ticket_silver_arena");
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.GoldenArenaTickets.Value = tokens.GetValue("poker_ticket_golden_arena");

        // Both readiness flags are set only after the balances above have been stored.
        Singleton<EFGamePreparation>.Instance.BankrollEventData.GoldReady = true;
        Singleton<EFGamePreparation>.Instance.BankrollEventData.TicketsReady = true;

        UpdatePlayModel(tokens, Singleton<DashboardModelsContainer>.Instance.PlayModel);
        UpdateChooseArenaModel(tokens, Singleton<DashboardModelsContainer>.Instance.ChooseArenaModel);
    }

    private void UpdatePlayModel(PlayerGameTokens tokens, PlayModel model)
    {
        foreach (string s in tokens.GetNames())
        {
            const string START = "poker_ticket_";
            const string END = "_arena";

            if (s.StartsWith(START) && s.EndsWith(END))
            {
                // The substring strips the prefix and suffix to get the arena id. For
                // "poker_ticket_silver_arena" (25 characters) it starts at 13 with length
                // 25-13-6=6, giving "silver".
                string arenaId = s.Substring(START.Length, s.Length - START.Length - END.Length);
                PlayArenaButtonModel button = model.GetArenaButtonModel(arenaId);
                button.TicketsCount = tokens.GetValue(s);
            }
        }

        if (model.OnTicketsCountUpdate != null)
        {
            model.OnTicketsCountUpdate();
        }
    }

    private void UpdateChooseArenaModel(PlayerGameTokens tokens, ChooseArenaModel model)
    {
        // The key is built from the current ArenaName, so ArenaName "gold" reads
        // "poker_ticket_gold_arena". Every round button of that arena gets the same count.
        int arenaTickets = tokens.GetValue($"poker_ticket_{model.ArenaName}_arena");

        foreach (ChooseArenaButtonModel roundModel in model.Rounds)
        {
            roundModel.TicketsCount = arenaTickets;
        }

        if (model.OnTicketsCountUpdate != null)
        {
            model.OnTicketsCountUpdate();
        }
    }
}

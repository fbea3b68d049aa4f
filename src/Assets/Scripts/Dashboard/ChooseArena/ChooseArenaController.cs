/*
 * Handles the arena screen's actions on the shared ChooseArenaModel, whose Rounds list holds the
 * preliminary round at index 0 and the jackpot arena at index 1. Registration checks free entry,
 * tickets and balance, then either opens the shop or marks the round registered locally and sends
 * a join command. Tournament updates from TournamentsManager are merged into the matching rounds.
 * Changes are announced through Model.OnTournamentDataChanged with the round's template id, so the
 * view redraws just that button.
 */
using System;
using System.Collections.Generic;

public class ChooseArenaController : Controller<ChooseArenaModel>
{
    public void RegisterToPreliminary()
    {
        RegisterToRound(0);
    }

    public void RegisterToJackpotArena()
    {
        RegisterToRound(1);
    }

    public void CloseArena()
    {
        Singleton<ViewsManager>.Instance.GoBack();
    }

    /// <summary>
    /// Builds the displayed prizes in order: the config's max prize as "gc", then each payout
    /// line's ticket and VIP point prizes, then arena grind points when the modifiers cover this
    /// arena.
    /// </summary>
    public static List<ChooseArenaButtonModel.Prize> BuildPrizeList(int roundTemplateId, TournamentPayoutLine[] prizesList)
    {
        List<ChooseArenaButtonModel.Prize> list = new List<ChooseArenaButtonModel.Prize>();
        JackpotArenaConfig jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(roundTemplateId);
        list.Add(new ChooseArenaButtonModel.Prize
        {
            Type = "gc",
            Value = jackpotArenaConfig.GetMaxPrize()
        });
        for (int i = 0; i < prizesList.Length; i++)
        {
            TournamentPayoutLine tournamentPayoutLine = prizesList[i];
            // PrizeType is read in step with PrizeValue by index j. Any prize type other than the
            // three arena tickets and VIP points is skipped.
            for (int j = 0; j < tournamentPayoutLine.PrizeValue.Length; j++)
            {
                switch (tournamentPayoutLine.PrizeType[j])
                {
                    case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
                    case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
                    case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
                        list.Add(new ChooseArenaButtonModel.Prize
                        {
                            Type = "ticket",
                            Value = tournamentPayoutLine.PrizeValue[j]
                        });
                        break;
                    case TournamentPrizeType.ETP_VIP_POINTS:
                        list.Add(new ChooseArenaButtonModel.Prize
                        {
                            Type = "vip_points",
                            Value = tournamentPayoutLine.PrizeValue[j]
                        });
                        break;
                }
            }
        }
        // The grind point array is chosen by round and indexed by the arena's position in
        // JackpotArenaTypes. For example, the preliminary round of the arena at position 2 takes
        // points_per_arena_preliminary[2]. A missing array or an out-of-range position adds
        // nothing.
        int arenaIndex = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(jackpotArenaConfig.ArenaType);
        ArenaModifiers arenaModifiers = Singleton<GrindManager>.Instance.ArenaGrindModifiers.Value;
        long[] grindPoints = (jackpotArenaConfig.Round == 0) ? arenaModifiers.points_per_arena_preliminary : arenaModifiers.points_per_jackpot_arena;
        if (grindPoints != null && arenaIndex >= 0 && arenaIndex < grindPoints.Length)
        {
            list.Add(new ChooseArenaButtonModel.Prize
            {
                Type = "arena_grind_points",
                Value = grindPoints[arenaIndex]
            });
        }
        return list;
    }

    public void TournamentDataChanged(TournamentData tournament)
    {
        if (Model.Rounds.Count == 0)
        {
            return;
        }
        bool changed = false;
        foreach (ChooseArenaButtonModel round in Model.Rounds)
        {
            // A template match refreshes the player counts and builds Prizes only the first time a
            // payout list arrives. The count refresh alone does not set changed.
            if (round.TemplateId == tournament.TemplateID)
            {
                round.PlayersSigned = tournament.PlayersSigned;
                round.PlayersMax = tournament.PlayersMax;
                if (tournament.PrizesList != null && round.Prizes == null)
                {
                    round.Prizes = BuildPrizeList(round.TemplateId, tournament.PrizesList);
                    changed = true;
                }
            }
            if (round.RegisteredTournamentId == tournament.TournamentID)
            {
                round.PlayersSigned = tournament.PlayersSigned;
                round.PlayersMax = tournament.PlayersMax;
                changed = true;
            }
            if (changed && Model.OnTournamentDataChanged != null)
            {
                Model.OnTournamentDataChanged(round.TemplateId);
            }
        }
    }

    public void TournamentsSignedOrStarted(List<int> ids)
    {
        foreach (ChooseArenaButtonModel round in Model.Rounds)
        {
            // Registration is re-read from TournamentsManager for every round, so a round without
            // a registered tournament goes back to unregistered.
            TournamentData firstRegisteredTournamentData = Singleton<TournamentsManager>.Instance.GetFirstRegisteredTournamentData(round.TemplateId);
            if (firstRegisteredTournamentData != null)
            {
                round.Registered = true;
                round.RegisteredTournamentId = firstRegisteredTournamentData.TournamentID;
                round.PlayersMax = firstRegisteredTournamentData.PlayersMax;
                round.PlayersSigned = firstRegisteredTournamentData.PlayersSigned;
                // The Math.Max keeps a registered round from showing 0 signed players.
                round.PlayersSigned = Math.Max(1, firstRegisteredTournamentData.PlayersSigned);
            }
            else
            {
                round.Registered = false;
                round.RegisteredTournamentId = 0;
            }
            // Fires for every round whether or not it changed.
            if (Model.OnTournamentDataChanged != null)
            {
                Model.OnTournamentDataChanged(round.TemplateId);
            }
        }
    }

    private void RegisterToRound(int round)
    {
        int templateId = Model.Rounds[round].TemplateId;
        // Free entry applies only to the jackpot arena (index 1), and only after
        // FreeEntryTimestamp has passed. Tickets count only where the round allows them.
        bool freeEntry = round == 1 && Model.Rounds[round].CanHaveFreeEntry && TimeUtils.GetCurrentServerTime() > Model.Rounds[round].FreeEntryTimestamp;
        bool hasTickets = Model.Rounds[round].CanUseTickets && Model.Rounds[round].TicketsCount > 0;
        // The balance is read in gamechips for a "gc" buy-in and in gold for any other type.
        long value = (Model.Rounds[round].BuyinType == "gc") ? Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value : Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.Value;
        // Without free entry or tickets, a balance below BuyinValue opens the shop instead, for
        // example 400 against a 500 buy-in. A "gift_points" round opens the coins category and any
        // other round opens the gold category.
        if (!freeEntry && !hasTickets && value < Model.Rounds[round].BuyinValue)
        {
            Singleton<ViewsManager>.Instance.ShowShopView("choose_arena", (Model.Rounds[round].BuyinType == "gift_points") ? ShopModel.ShopCategory.COINS : ShopModel.ShopCategory.GOLD);
            return;
        }
        // The round is marked registered locally before the command is sent, so its button
        // disables at once.
        Model.Rounds[round].Registered = true;
        Model.Rounds[round].PlayersSigned = Math.Max(1, Model.Rounds[round].PlayersSigned);
        if (Model.OnTournamentDataChanged != null)
        {
            Model.OnTournamentDataChanged(Model.Rounds[round].TemplateId);
        }
        // Free entry sends its own command; both ticket and paid entries join by template id.
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendUserCommandMessage((!freeEntry) ? UserCommandType.EUCMD_TOURNAMENT_JOIN_BY_TEMPLATE : UserCommandType.EUCMD_JACKPOT_ARENA_FREE_ENTRY, templateId);
    }
}

/*
 * Shows end-of-tournament results for a table. HandleInternal reads a count-prefixed list of
 * TournamentResults, then branches on whether the table's tournament template has a jackpot arena
 * config. For an ordinary tournament, it sends a satellite join event when our result carries a
 * buy-in prize, then sends an end event and shows the results window. For a jackpot arena, it
 * sends an arena end event with our chip prize and shows the arena results window.
 */
using System.Collections.Generic;
using System.IO;

internal class TournamentResultsMessageHandler : TableConnectionMessageHandler
{
	public TournamentResultsMessageHandler(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		string tableGID = GameTableLogic.TableGID;
		int count = reader.ReadInt32();
		List<TournamentResults> resultsList = new List<TournamentResults>();
		for (int i = 0; i < count; i++)
		{
			TournamentResults tournamentResults = new TournamentResults();
			tournamentResults.Deserialize(reader);
			resultsList.Add(tournamentResults);
		}
		JackpotArenaConfig jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(GameTableLogic.TournamentTemplateId);
		if (jackpotArenaConfig == null)
		{
			TournamentResults ourResults = resultsList.Find((TournamentResults x) => x.PlayerInfo.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);
			// The ETP_BUYIN prize value is used as a tournament ID. No result for us gives 0, and
			// only a positive value leads to the join event.
			long prizeTournamentID = (ourResults != null) ? ourResults.GetPrize(TournamentPrizeType.ETP_BUYIN) : 0L;
			if (prizeTournamentID > 0)
			{
				TournamentsViewListItemModel tournamentsViewListItemModel = new TournamentsViewListItemModel();
				// If TournamentsManager does not know that tournament, no join event is sent.
				TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData((int)prizeTournamentID);
				if (tournamentData != null)
				{
					tournamentsViewListItemModel.BuyIn = tournamentData.BuyIn;
					tournamentsViewListItemModel.PlayersSigned = tournamentData.PlayersSigned;
					tournamentsViewListItemModel.PlayersMax = tournamentData.PlayersMax;
					tournamentsViewListItemModel.TournamentID = tournamentData.TournamentID;
					tournamentsViewListItemModel.TemplateID = tournamentData.TemplateID;
					Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateTournamentEvent("join", tournamentsViewListItemModel, "satelite"));
				}
			}
			if (ourResults != null)
			{
				Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateTournamentEndEvent(ourResults, GameTableLogic.TournamentTemplateId, GameTableLogic.TournamentID));
			}
			IWindow window = Singleton<WindowViewFactory>.Instance.CreateTournamentResultWindow(resultsList, tableGID);
			// The factory may return no window, and then nothing is shown.
			if (window != null)
			{
				Singleton<WindowsManager>.Instance.ShowWindow(window, tableGID);
			}
		}
		else
		{
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateJackpotArenaEndEvent(jackpotArenaConfig, OurPlayerWinPrize(resultsList)));
			IWindow arenaWindow = Singleton<WindowViewFactory>.Instance.CreateJackpotArenaResultsWindow(resultsList, tableGID, jackpotArenaConfig);
			if (arenaWindow != null)
			{
				Singleton<WindowsManager>.Instance.ShowWindow(arenaWindow, tableGID);
			}
		}
	}

	/// <summary>
	/// Returns the value at the index of our first ETP_GAME_CHIPS entry, with PrizeTypes and
	/// PrizeValues read at the same index. Returns 0 when we have no such prize or no result.
	/// </summary>
	private long OurPlayerWinPrize(List<TournamentResults> resultsList)
	{
		foreach (TournamentResults results in resultsList)
		{
			if (results.PlayerInfo.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
			{
				for (int i = 0; i < results.PrizeTypes.Length; i++)
				{
					if (results.PrizeTypes[i] == TournamentPrizeType.ETP_GAME_CHIPS)
					{
						return results.PrizeValues[i];
					}
				}
			}
		}
		return 0L;
	}
}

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
		int num = reader.ReadInt32();
		List<TournamentResults> list = new List<TournamentResults>();
		for (int i = 0; i < num; i++)
		{
			TournamentResults tournamentResults = new TournamentResults();
			tournamentResults.Deserialize(reader);
			list.Add(tournamentResults);
		}
		JackpotArenaConfig jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(GameTableLogic.TournamentTemplateId);
		if (jackpotArenaConfig == null)
		{
			TournamentResults tournamentResults2 = list.Find((TournamentResults x) => x.PlayerInfo.ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);
			long v = (tournamentResults2 != null) ? tournamentResults2.GetPrize(TournamentPrizeType.ETP_BUYIN) : 0L;
			if (v > 0)
			{
				TournamentsViewListItemModel tournamentsViewListItemModel = new TournamentsViewListItemModel();
				TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData((int)v);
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
			if (tournamentResults2 != null)
			{
				Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateTournamentEndEvent(tournamentResults2, GameTableLogic.TournamentTemplateId, GameTableLogic.TournamentID));
			}
			IWindow window = Singleton<WindowViewFactory>.Instance.CreateTournamentResultWindow(list, tableGID);
			if (window != null)
			{
				Singleton<WindowsManager>.Instance.ShowWindow(window, tableGID);
			}
		}
		else
		{
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateJackpotArenaEndEvent(jackpotArenaConfig, OurPlayerWinPrize(list)));
			IWindow window2 = Singleton<WindowViewFactory>.Instance.CreateJackpotArenaResultsWindow(list, tableGID, jackpotArenaConfig);
			if (window2 != null)
			{
				Singleton<WindowsManager>.Instance.ShowWindow(window2, tableGID);
			}
		}
	}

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

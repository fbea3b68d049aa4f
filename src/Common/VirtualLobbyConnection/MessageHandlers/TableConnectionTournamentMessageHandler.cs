/*
 * Applies a TournamentConfig to the table's GameTableLogic (IDs, name, prize and status) and may
 * open the jackpot arena prize window.
 */
using System.IO;

public class TableConnectionTournamentMessageHandler : TableConnectionMessageHandler
{
	public TableConnectionTournamentMessageHandler(TableConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TournamentConfig tournamentConfig = new TournamentConfig();
		tournamentConfig.Deserialize(reader);
		GameTableLogic.TournamentID = tournamentConfig.TournamentID;
		GameTableLogic.TournamentTemplateId = tournamentConfig.TemplateID;
		GameTableLogic.UpdateTournamentName(tournamentConfig.Name);
		GameTableLogic.UpdateTournamentPrize(tournamentConfig.PotTotal);
		GameTableLogic.UpdateTournamentStatus(tournamentConfig.Status);
		JackpotArenaConfig jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(tournamentConfig.TemplateID);
		// The window opens only on a fresh connection, for a jackpot arena template in round 1,
		// with a positive pot and a Status value of 4 or less.
		if (!(_connection as TableConnection).IsReconnect && jackpotArenaConfig != null && jackpotArenaConfig.Round == 1 && tournamentConfig.PotTotal > 0 && (int)tournamentConfig.Status <= 4)
		{
			ShowJackpotArenaPrizeWindow(tournamentConfig);
		}
	}

	private void ShowJackpotArenaPrizeWindow(TournamentConfig tournamentConfig)
	{
		// The prize list comes from the jackpot arena model, keyed by the same template ID.
		Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateJackpotArenaPrizeWindow(GameTableLogic.TableGID, tournamentConfig.TemplateID, (long)tournamentConfig.PotTotal, Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetPrizesList(tournamentConfig.TemplateID)));
	}
}

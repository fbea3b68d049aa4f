/*
 * After the base handler runs, reads one TournamentConfig and passes it to the TournamentsManager
 * to update that tournament's data.
 */
using System.IO;

public class VirtualLobbyTournamentMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TournamentConfig tournamentConfig = new TournamentConfig();
		tournamentConfig.Deserialize(reader);
		Singleton<TournamentsManager>.Instance.UpdateFromTournamentConfig(tournamentConfig);
	}
}

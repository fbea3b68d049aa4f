/*
 * After the base handler runs, reads the tournament ID and then the server config, and passes both
 * to the TournamentsManager. The read order matters because the ID comes before the config.
 */
using System.IO;

// Body: int32 tournament ID, TournamentConfigServer.
public class VirtualLobbyTournamentServerMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentServerMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int tournamentId = reader.ReadInt32();
		TournamentConfigServer tournamentConfigServer = new TournamentConfigServer();
		tournamentConfigServer.Deserialize(reader);
		Singleton<TournamentsManager>.Instance.UpdateFromTournamentConfigServer(tournamentId, tournamentConfigServer);
	}
}

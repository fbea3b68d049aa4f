/*
 * After the base handler runs, reads a single TournamentPokerConfig from the message and passes it
 * to the TournamentsManager for updating.
 */
using System.IO;

public class VirtualLobbyTournamentPokerConfig : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentPokerConfig(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TournamentPokerConfig tournamentPokerConfig = new TournamentPokerConfig();
		tournamentPokerConfig.Deserialize(reader);
		Singleton<TournamentsManager>.Instance.UpdateFromTournamentPokerConfig(tournamentPokerConfig);
	}
}

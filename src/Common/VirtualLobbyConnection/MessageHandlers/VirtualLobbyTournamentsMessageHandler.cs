/*
 * Bulk form of the single-tournament handler: it reads the count, then updates the
 * TournamentsManager once per config in stream order. A count of zero or less reads nothing more.
 */
using System.IO;

// Body: int32 n, then n × TournamentConfig.
public class VirtualLobbyTournamentsMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentsMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			TournamentConfig tournamentConfig = new TournamentConfig();
			tournamentConfig.Deserialize(reader);
			Singleton<TournamentsManager>.Instance.UpdateFromTournamentConfig(tournamentConfig);
		}
	}
}

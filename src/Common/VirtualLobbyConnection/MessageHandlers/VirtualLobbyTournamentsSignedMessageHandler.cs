using System.Collections.Generic;
using System.IO;

// Body: int32 n, then n × int32 ID of a tournament the hero is signed up for.
public class VirtualLobbyTournamentsSignedMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentsSignedMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int count = reader.ReadInt32();
		List<int> tournamentIds = new List<int>(count);
		for (int i = 0; i < count; i++)
		{
			tournamentIds.Add(reader.ReadInt32());
		}
		Singleton<TournamentsManager>.Instance.UpdateTournamentsSigned(tournamentIds);
	}
}

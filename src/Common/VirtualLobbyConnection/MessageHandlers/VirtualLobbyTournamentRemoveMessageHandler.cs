/*
 * After the base handler runs, tells the TournamentsManager to remove the tournament whose ID the
 * body carries, with no lookup first.
 */
using System.IO;

// Body: int32 tournament ID.
public class VirtualLobbyTournamentRemoveMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTournamentRemoveMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		Singleton<TournamentsManager>.Instance.RemoveTournament(reader.ReadInt32());
	}
}

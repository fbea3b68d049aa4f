/*
 * Reads a player ID and a server-side TournamentPlayer record, and applies the record to
 * TournamentsManager for this room only when the ID is ours.
 */
using System.IO;

internal class TournamentRoomTournamentPlayerServerMessageHandler : TournamentRoomConnectionMessageHandler
{
	public TournamentRoomTournamentPlayerServerMessageHandler(TournamentRoomConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int playerID = reader.ReadInt32();
		TournamentPlayer tournamentPlayer = new TournamentPlayer();
		// The record is read even for other players, so the stream is left positioned past it.
		tournamentPlayer.DeserializeServer(reader);
		if (playerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
		{
			Singleton<TournamentsManager>.Instance.UpdateFromTournamentPlayerServer(RoomNumber, tournamentPlayer);
		}
	}
}

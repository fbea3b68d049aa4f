/*
 * Replaces hero tournament states with a fresh snapshot: all states are cleared, then a
 * count-prefixed list of TournamentPlayer records is applied one by one for this room.
 */
using System.IO;

public class TournamentRoomTournamentPlayersMessageHandler : TournamentRoomConnectionMessageHandler
{
	public TournamentRoomTournamentPlayersMessageHandler(TournamentRoomConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		// Clearing first means states absent from this list do not survive.
		Singleton<TournamentsManager>.Instance.ClearHeroTournamentStates();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			TournamentPlayer tournamentPlayer = new TournamentPlayer();
			tournamentPlayer.Deserialize(reader);
			Singleton<TournamentsManager>.Instance.UpdateFromTournamentPlayer(RoomNumber, tournamentPlayer);
		}
	}
}

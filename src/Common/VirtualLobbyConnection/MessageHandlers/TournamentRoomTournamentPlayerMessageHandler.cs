/*
 * Reads one TournamentPlayer and hands it to TournamentsManager together with this room's number.
 */
using System.IO;

internal class TournamentRoomTournamentPlayerMessageHandler : TournamentRoomConnectionMessageHandler
{
	public TournamentRoomTournamentPlayerMessageHandler(TournamentRoomConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TournamentPlayer tournamentPlayer = new TournamentPlayer();
		tournamentPlayer.Deserialize(reader);
		Singleton<TournamentsManager>.Instance.UpdateFromTournamentPlayer(RoomNumber, tournamentPlayer);
	}
}

/*
 * Reads a player ID and, only when it is ours, removes the hero's tournament state for this room.
 * Removals of other players change nothing.
 */
using System.IO;

internal class TournamentRoomTournamentPlayerRemoveMessageHandler : TournamentRoomConnectionMessageHandler
{
	public TournamentRoomTournamentPlayerRemoveMessageHandler(TournamentRoomConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int playerID = reader.ReadInt32();
		if (playerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
		{
			Singleton<TournamentsManager>.Instance.RemoveHeroTournamentState(RoomNumber);
		}
	}
}

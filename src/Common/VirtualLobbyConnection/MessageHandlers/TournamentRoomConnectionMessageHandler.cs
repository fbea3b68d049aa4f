/*
 * Base class for tournament room handlers. It exposes the connection's room number and the game
 * logic of every table connection registered under that number.
 */
using System.Collections.Generic;

public class TournamentRoomConnectionMessageHandler : MessageHandler
{
	/// <summary>
	/// A new list is built on each access.
	/// </summary>
	public List<GameTableLogic> GameTableLogics => Singleton<ConnectionManager>.Instance.GetTableConnections(RoomNumber).ConvertAll((TableConnection x) => x.GameTableLogic);

	public uint RoomNumber => (_connection as TournamentRoomConnection).RoomNumber;

	public TournamentRoomConnectionMessageHandler(TournamentRoomConnection tournamentRoomConnection)
		: base(tournamentRoomConnection)
	{
	}
}

/*
 * A Connection to a tournament room. It adds handlers for room chat and for tournament player add,
 * list, server and remove messages to the base handlers. Game logic messages go to a room-specific
 * handler.
 */
using Messages;
using System.Collections.Generic;

public class TournamentRoomConnection : Connection
{
	public TournamentRoomConnection(ConnectionConfig connectionConfig, string hostName, List<ushort> ports) : base(connectionConfig, hostName, ports)
	{
	}
	
	/// <summary>
	/// Every handler is built with this connection, so replies and state updates go back through
	/// the room connection.
	/// </summary>
	protected override void InitializeMessageHandlers()
	{
		base.InitializeMessageHandlers();
		_messageHandlers.Add(MessageType.IGM_CHAT, new TournamentRoomChatMessageHandler(this));
		
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_PLAYER, new TournamentRoomTournamentPlayerMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_PLAYERS, new TournamentRoomTournamentPlayersMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_PLAYER_SERVER, new TournamentRoomTournamentPlayerServerMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_PLAYER_REMOVE, new TournamentRoomTournamentPlayerRemoveMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_GAME_LOGIC_MESSAGE, new TournamentRoomConnectionGameLogicMessageHandler(this));
	}
}

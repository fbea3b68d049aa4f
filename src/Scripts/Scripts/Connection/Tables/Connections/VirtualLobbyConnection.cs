/*
 * The lobby Connection. It sends lobby requests: table invites, seat reservation cancels, client
 * identification and user commands for jackpot arena and daily bonus info. It also registers
 * handlers for tournament, table list, maintenance, friend and social messages, so they arrive in
 * the lobby. A failed connect is reported to ConnectionClosed listeners as well as to the base
 * class.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;

public class VirtualLobbyConnection : Connection
{
	public VirtualLobbyConnection(ConnectionConfig connectionConfig, string hostName, List<ushort> ports) : base(connectionConfig, hostName, ports)
	{
	}

	/// <summary>
	/// The serialized fields are a leading 0, the invited player's ID and the table ID, in that
	/// order.
	/// </summary>
	public void SendInviteToTableMessage(int invitedPlayerId, int tableId)
	{
		SendMessage(ConnectionMessageSerializer.SerializeMessage(
			MessageType.IGM_INVITE_PLAYER_TO_GAME,
			0, 
			invitedPlayerId,
			tableId));
	}

	public void CancelSeatReservation(int roomId, int tableId)
	{
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_SEAT_RESERVATION_CANCEL, roomId, tableId));
	}

	public void SendClientIdentificationMessage()
	{
		// Identifies the client with a fixed client-type string and the operating system name that
		// Unity reports.
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CLIENT_IDENTIFICATION, "unity3d_web", SystemInfo.operatingSystem));
	}

	public void SendJackpotArenaInfoGetUserCommand()
	{
		SendUserCommandMessage(UserCommandType.EUCMD_JACKPOT_ARENA_INFO_GET, 0);
	}

	public void SendProgressiveDailyBonusInfoGetUserCommand()
	{
		SendUserCommandMessage(UserCommandType.EUCMD_PROGRESSIVE_DAILY_BONUS_INFO_GET, 1);
	}
	
	/// <summary>
	/// Reads the base class's connection flag, so it reflects the connection state the base class
	/// keeps, not just whether the socket exists.
	/// </summary>
	public bool IsConnected()
	{
		return _connected;
	}

	protected override void InitializeMessageHandlers()
	{
		base.InitializeMessageHandlers();

		_messageHandlers.Add(MessageType.IGM_TOURNAMENT, new VirtualLobbyTournamentMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_GAME_MAINTENANCE_TIMES, new GameMaintenanceTimesMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_SERVER, new VirtualLobbyTournamentServerMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENTS, new VirtualLobbyTournamentsMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_REMOVE, new VirtualLobbyTournamentRemoveMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENTS_SIGNED, new VirtualLobbyTournamentsSignedMessageHandler(this));
		// Normal and big game logic messages go to separate instances of the same handler type, so
		// both are handled alike.
		_messageHandlers.Add(MessageType.IGM_GAME_LOGIC_MESSAGE, new VirtualLobbyGameLogicMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_GAME_LOGIC_BIG_MESSAGE, new VirtualLobbyGameLogicMessageHandler(this));

		_messageHandlers.Add(MessageType.IGM_TABLE, new VirtualLobbyTableMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TABLE_REMOVE, new VirtualLobbyTableRemoveMessageHandler(this));

		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_POKER_CONFIG, new VirtualLobbyTournamentPokerConfig(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENTS_POKER_CONFIG, new VirtualLobbyTournamentsPokerConfig(this));

		_messageHandlers.Add(MessageType.IGM_ONLINE_FRIEND, new OnlineFriendMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_ONLINE_FRIENDS, new OnlineFriendsMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_ONLINE_FRIEND_REMOVE, new OnlineFriendRemoveMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_FRIEND_ADD_INVITATION, new FriendAddInvitationMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_SOCIAL_EVENT, new SocialEventMessageHandler(this));
	}

	/// <summary>
	/// After the base failure handling, ConnectionClosed listeners are told too, so a lobby that
	/// never connected is treated like a closed one.
	/// </summary>
	protected override void OnConnectionFailed()
	{
		base.OnConnectionFailed();

		if (ConnectionClosed != null)
		{
			ConnectionClosed();
		}
	}
}

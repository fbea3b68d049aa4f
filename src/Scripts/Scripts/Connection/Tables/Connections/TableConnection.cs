/*
 * A Connection to one poker table. Each constructor stores one source of table details: a seat
 * reservation, a reconnection ticket or a buddy's table config. SendAccessMessage turns whichever
 * one is present into the TableConfig sent in the access message. InitializeMessageHandlers adds
 * the table message types to the base handlers; each handler gets this connection and, through it,
 * the shared GameTableLogic that it updates. The remaining methods serialize player actions, chat
 * and settings into messages sent through the base class.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;

public class TableConnection : Connection
{
	public bool IsReconnect;

	public TableConnection(ConnectionConfig connectionConfig, SeatReservation seatReservation, string hostName, List<ushort> ports) : base(connectionConfig, hostName, ports)
	{
		this._seatReservation = seatReservation;
	}

	public TableConnection(ConnectionConfig connectionConfig, TicketReconnection ticketReconnection, string hostName, List<ushort> ports) : base(connectionConfig, hostName, ports)
	{
		this._ticketReconnection = ticketReconnection;
	}

	public TableConnection(ConnectionConfig connectionConfig, TableConfig buddyTableConfig, string hostName, List<ushort> ports) : base(connectionConfig, hostName, ports)
	{
		this._buddyTableConfig = buddyTableConfig;
	}

	/// <summary>
	/// The same GameTableLogic instance for the whole life of the connection; the message handlers
	/// write table state into it.
	/// </summary>
	public GameTableLogic GameTableLogic => _gameTableLogic;

	public void RequestHandStrengthMeterBonus()
	{
		SendUserCommandMessage(UserCommandType.EUCMD_HAND_STRENGTH_METER_BONUS_INFO_GET, 0);
	}

	/// <summary>
	/// Only cash Texas hold'em tables take part; for tournament or other game types nothing is
	/// sent. The state goes out as flag 1 or 0.
	/// </summary>
	public void SetHandStrengthMeter(bool active)
	{
		if (_gameTableLogic.IsTournamentTable || _gameTableLogic.GameType != GameType.POKER_TEXAS)
		{
			return;
		}

		SendButtonClickedMessage(TablePlayerActionSourceType.GAME, TablePlayerActionType.HAND_STRENGTH_METER, active ? 1 : 0);

		// The bonus request goes out after the click message, and only when the meter is switched
		// on.
		if (active)
		{
			RequestHandStrengthMeterBonus();
		}
	}

	#region SIGNALS

	private readonly GameTableLogic _gameTableLogic = new GameTableLogic();

	#endregion

	/// <summary>
	/// Only one of these three is set by a constructor; SendAccessMessage checks them in the order
	/// they are declared here.
	/// </summary>
	private readonly SeatReservation _seatReservation;
	private readonly TicketReconnection _ticketReconnection;
	private readonly TableConfig _buddyTableConfig;

	public void SendButtonClickedMessage(TablePlayerActionSourceType tablePlayerActionSource, TablePlayerActionType tablePlayerAction, int flags)
	{
		// The enum values go to the serializer as plain ints, next to the flags value.
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_BUTTON_CLICKED, (int) tablePlayerActionSource, (int) tablePlayerAction, flags));
	}

	public void SendPokerQueryMessage(PokerQuery pokerQuery)
	{
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_POKER_QUERY, pokerQuery));
	}

	public void SendBuyInMessage(TicketBuyin ticketBuyin)
	{
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_BUYIN, ticketBuyin));
	}

	public void SendChatMessage(int channel, string message)
	{
		// The timestamp is taken when the message is sent, not when the text was typed.
		long timestamp = TimeUtils.GetTimestampNow();
		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CHAT_CS, channel, message, timestamp));
	}

	/// <summary>
	/// Top-up wins over rebuy. autoTopUp true sends allow true, low 100 and high 100, whatever
	/// autoRebuy is. autoTopUp false with autoRebuy false sends allow false, low 1 and high 100.
	/// </summary>
	public void SendAutoRebuyConfigMessage(bool autoRebuy, bool autoTopUp)
	{
		bool allowAutoRebuy = true;
		int valueLow; // send the new value, the old is not sent
		int valueHi;
		if (autoTopUp)
		{
			valueHi = 100;
			valueLow = 100;
		}
		else
		{
			allowAutoRebuy = autoRebuy;
			valueHi = 100;
			valueLow = 1;
		}

		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_AUTOREBUY_CONFIG, allowAutoRebuy, valueLow, valueHi));
	}

	public string TableGID
	{
		get { return GameTableLogic.TableGID; }
	}

	/// <summary>
	/// The base handlers are added first; each message type listed here then maps to a
	/// table-specific handler built with this connection.
	/// </summary>
	protected override void InitializeMessageHandlers()
	{
		base.InitializeMessageHandlers();

		_messageHandlers.Add(MessageType.IGM_GAME, new GameMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_GAME_STATUS, new GameStatusMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_GAME_QUERY, new GameQueryMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_POKER_HAND_HISTORY, new PokerHandHistoryMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_POKER_FULL_HAND_HISTORY, new PokerFullHandHistoryMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_POKER_CARDS_MOVE, new PokerCardsMoveMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_BOARD_DATA, new BoardDataMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_MESSAGE_BOARD, new MessageBoardMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_BUYIN, new BuyinMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_POKER_MONEY_MOVE, new MoneyMoveMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TABLE, new TableMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TABLE_SERVER, new TableServerMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TABLE_SERVER_SHORT, new TableServerShortMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_RESULTS, new TournamentResultsMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT, new TableConnectionTournamentMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_SERVER, new TableConnectionTournamentServerMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_CHAT, new ChatMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_MESSAGE_CHAT, new MessageChatMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_HAND_STRENGTH_METER_STATUS, new TableHandStrengthMeterStatusMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_HAND_STRENGTH_METER_UPDATE, new TableHandStrengthMeterUpdateMessageHandler(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_POKER_CONFIG, new TableConnectionTournamentPokerConfig(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENTS_POKER_CONFIG, new TableConnectionTournamentsPokerConfig(this));
		_messageHandlers.Add(MessageType.IGM_TOURNAMENT_POKER_STANDINGS, new TableConnectionTournamentPokerStanding(this));
		_messageHandlers.Add(MessageType.IGM_GAME_LOGIC_MESSAGE, new TableConnectionGameLogicMessageHandler(this));
	}

	/// <summary>
	/// The first non-null source wins. If all three are null, the access message is still sent,
	/// with a null table config.
	/// </summary>
	public override void SendAccessMessage()
	{
		TableConfig tableConfig = null;

		if (_seatReservation != null)
		{
			tableConfig = _seatReservation.TableConfig;
		}
		else if (_ticketReconnection != null)
		{
			// For a reconnection, a minimal config is built from the ticket's table ID and GID
			// only.
			tableConfig = new TableConfig
			{
				Server = new TableConfigServer()
				{
					Mode = 6,
					TableID = _ticketReconnection.PlayerInfo.TableID,
					GID = _ticketReconnection.GID
				}
			};
		}
		else if (_buddyTableConfig != null)
		{
			tableConfig = _buddyTableConfig;
		}

		SendMessage(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_ACCESS, _connectionConfig, (byte)0, tableConfig));
	}

	/// <summary>
	/// The loader is shown after the base connect starts; OnConnectionFailed hides it again.
	/// </summary>
	public override void Connect()
	{
		base.Connect();
		ConnectionLoaderService.ShowConnectionLoader();
	}

	protected override void OnConnectionFailed()
	{
		base.OnConnectionFailed();
		ConnectionLoaderService.HideConnectionLoader();
	}
}

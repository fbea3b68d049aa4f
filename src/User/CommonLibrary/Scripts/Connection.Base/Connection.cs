/*
 * Manages one client connection to a game server: it tries each configured port with growing
 * timeouts and, once a stream is open, runs coroutines that move received bytes into a
 * MessageQueue and dispatch whole messages to handlers keyed by message type. Connect must be
 * called first, because it rebuilds the handler table and the queue and then starts
 * ConnectCoroutine on the shared GlobalCoroutineRunner. The _connected flag is shared state: the
 * byte polling, message polling and ping coroutines each check it and stop once it is false. Close
 * clears it, and so do the stream's error and close callbacks. Each Send method serializes one
 * message type and passes it through SendMessage to the current stream. Subclasses extend the
 * class through the virtual handler setup, open, failure and access-message methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class Connection
{
    /// <summary>
    /// Raised from the close callback that ConnectCoroutine sets on each new stream, just before
    /// _connected is cleared.
    /// </summary>
    public Action ConnectionClosed;
    public Action ConnectionLogicRegistered;
    public Action<string> ConnectionReject;

    /// <summary>
    /// Holds one handler per message type; it is refilled by InitializeMessageHandlers on each
    /// Connect and read by HandleMessage.
    /// </summary>
    protected Dictionary<Messages.MessageType, MessageHandler> _messageHandlers = new Dictionary<Messages.MessageType, MessageHandler>();

    protected ConnectionConfig _connectionConfig;
    protected string _hostName;
    protected List<ushort> _ports;
    /// <summary>
    /// Set true only after a stream connects without error; the polling and ping coroutines end on
    /// their next check once it turns false.
    /// </summary>
    protected bool _connected = false;

    /// <summary>
    /// Replaced on every port attempt in ConnectCoroutine; SendMessage and the byte polling
    /// coroutine always use whichever stream is current.
    /// </summary>
    private DataStream _dataStream;
    /// <summary>
    /// Buffers received bytes until a whole message can be read; a new queue is created on each
    /// Connect.
    /// </summary>
    private MessageQueue _messageQueue;

    public Connection(ConnectionConfig connectionConfig, string hostName, List<ushort> ports)
    {
        _connectionConfig = connectionConfig;
        _hostName = hostName;
        _ports = ports;
    }

    public uint RoomNumber
    {
        get
        {
            return _connectionConfig.AccessRoomNumber;
        }
    }

    public virtual void SendAccessMessage()
    {
        // Sends the stored connection config with a zero byte and a default TableConfig as a
        // single IGM_ACCESS message.
        var accessMessage = ConnectionMessageSerializer.SerializeMessage<ConnectionConfig, byte, TableConfig>(Messages.MessageType.IGM_ACCESS,
                                                                                                              _connectionConfig,
                                                                                                              0,
                                                                                                              new TableConfig());
        SendMessage(accessMessage);
    }

    public MessageHandler GetMessageHandler(Messages.MessageType messageType)
    {
        // Returns null when no handler is registered for the type.
        return _messageHandlers.ContainsKey(messageType) ? _messageHandlers[messageType] : null;
    }

    public int HandleMessage(byte[] messageBytes)
    {
        // A null buffer returns 0, so the caller skips nothing.
        if (messageBytes == null)
        {
            return 0;
        }

        // Every message begins with an int length at offset 0 and an int type at offset 4; the
        // length is returned so the caller can skip exactly this message in its buffer.
        var length = messageBytes.ReadInt(0);
        var messageType = (Messages.MessageType)messageBytes.ReadInt(4);

        // An unregistered type is not handled, but its length is still returned, so the queue
        // moves past it.
        if (_messageHandlers.ContainsKey(messageType))
        {
            // Handler exceptions are logged and not rethrown, so one bad message does not stop
            // PollMessagesCoroutine from handling the messages after it.
            try
            {
                _messageHandlers[messageType].Handle(messageBytes);
            }
            catch (Exception exception)
            {
                Singleton<ApplicationLogger>.Instance.HandleLog(
                    $"HandleMessage |  MessageType: {messageType} {exception}",
                    exception.StackTrace,
                    LogType.Exception
                );
            }
        }
        return length;
    }

    public virtual void Connect()
    {
        // Calling Connect while connected does nothing; after Close it starts a fresh attempt.
        if (_connected)
        {
            return;
        }

        // The table is cleared first because Dictionary.Add throws on a key that is already
        // present, and that would happen on a second Connect.
        _messageHandlers.Clear();
        InitializeMessageHandlers();

        // A fresh queue drops any unread bytes left from an earlier connection.
        _messageQueue = new MessageQueue();

        // Connecting runs asynchronously, and the result arrives through OnConnectionOpen or
        // OnConnectionFailed.
        Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(ConnectCoroutine());
    }

    public void Close()
    {
        // Close can run before any stream exists, for example when every stream construction
        // threw.
        if(_dataStream != null)
        {
            _dataStream.Close();
        }
        // Clearing the flag ends the polling and ping coroutines at their next step.
        _connected = false;
    }

    public void SendPingMessage(int RID, int TTL)
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_PING,
                                                                   RID,
                                                                   TTL);

        SendMessage(message);
    }

    public void SendCodeOffMessage()
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_CODEOFF);
        SendMessage(message);
    }

    public void SendConnectMessage(int gameGroup, int gameVersion, int languageId)
    {
        // Sends the game group, version and language, followed by a fixed client label and the app
        // version from Application.version.
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_CONNECT_EXTENDED,
                                                                   gameGroup,
                                                                   gameVersion,
                                                                   languageId,
                                                                   "unity3d_web",
                                                                   Application.version);
        SendMessage(message);
    }

    public void SendQuickStartMessage(int stakeId, GameType gameType, long buyIn)
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_QUICK_START,
                                                                   stakeId,
                                                                   (int)gameType,
                                                                   buyIn);
        SendMessage(message);
    }

    public void SendDisconnectMessage()
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_DISCONNECT);
        SendMessage(message);
    }

    public void SendUserCommandMessage(UserCommandType commandType, int data)
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_USER_COMMAND,
                                                                   (int)commandType,
                                                                   data);
        SendMessage(message);
    }

    public void SendGameLogicMessage(string command, string payload)
    {
        var message = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_GAME_LOGIC_MESSAGE,
                                                                   command,
                                                                   payload);
        SendMessage(message);
    }

    public void StartPingCoroutine()
    {
        // Each call starts another independent loop, and the connection must still be up at its
        // first tick ten seconds later or the loop ends at once.
        Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(PingServerCoroutine());
    }

    protected virtual void OnConnectionOpen()
    {
        // The byte poller fills _messageQueue and the message poller drains it; both run once per
        // frame.
        Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(PollMessageBytesCoroutine());
        Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(PollMessagesCoroutine());
        SendConnectMessage(3000, 16777985, 1);
    }

    protected virtual void InitializeMessageHandlers()
    {
        // Each handler is given this connection; an override that registers a type twice makes
        // Dictionary.Add throw.
        _messageHandlers.Add(Messages.MessageType.IGM_ACCEPT, new AcceptMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_PING, new PingMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_CONNECTION_REJECT, new ConnectionRejectMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_CONNECTION_CLOSE, new ConnectionRejectMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_COMPRESSED_MESSAGE, new CompressedMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_MASSUPDATE, new MassUpdateMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_SESSION, new SessionMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_REGISTRATION_END, new RegistrationEndMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_SEAT_RESERVATION_ASK, new SeatReservationAskMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_FAST_CONNECT, new FastConnectMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_RECONNECT_ASK, new ReconnectAskMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_MESSAGE_DIALOG, new MessageDialogMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_PLAYER, new PlayerMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_PLAYERS, new PlayersMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_GAME_TOKENS, new GameTokensMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_ROOM, new RoomMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_SEAT_RESERVATION_ATTRACT, new SeatReservationAttractMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_POKER_BADBEAT_JACKPOT_PAYOUT, new PokerBadBeatJackpotPayoutMessageHandler(this));
        _messageHandlers.Add(Messages.MessageType.IGM_BONUS_RECEIVED, new BonusReceivedMessageHandler(this));
    }

    protected void SendMessage(byte[] messageBytes)
    {
        // If the stream already reports an error, the connection is closed and the message is
        // dropped without being sent.
        if (!string.IsNullOrEmpty(_dataStream.Error))
        {
            Close();
            return;
        }

        // Send exceptions are logged and not rethrown to the caller.
        try
        {
            _dataStream.Send(messageBytes);
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog(
                $"SendMessage | {exception}",
                exception.StackTrace,
                LogType.Exception
            );
        }
    }

    private IEnumerator ConnectCoroutine()
    {
        // The timeout grows from 5 to 10 to 15 seconds, and each round tries every port in order,
        // so two ports give at most six attempts before OnConnectionFailed.
        var timeout = 5f;
        while (timeout <= 15)
        {
            foreach (var port in _ports)
            {
                // Records the port being tried in the config, so after a success it holds the port
                // that connected.
                _connectionConfig.ServerHostServerPortConnectedByClient = port;
                _dataStream = null;

                try
                {
                    // If the constructor throws, the loop moves to the next port without waiting.
                    _dataStream = new SocketDataStream(this._hostName, port);
                }
                catch (Exception exception)
                {
                    Debug.LogError("Connection exception: " + exception);
                    continue;
                }

                // The callbacks are attached to each new stream, so a later error or close clears
                // _connected; the close callback also raises ConnectionClosed.
                _dataStream.OnError = () => { OnConnectionFailed(); _connected = false; };
                _dataStream.OnClose = () => { if (ConnectionClosed != null) ConnectionClosed(); _connected = false; };

                // Waits for the stream's own connect coroutine to finish; success is judged only
                // by Error being empty afterwards.
                yield return Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(_dataStream.Connect(timeout));

                if (string.IsNullOrEmpty(_dataStream.Error))
                {
                    this._connected = true;
                    this.OnConnectionOpen();
                    // Stops trying other ports once one of them connects.
                    yield break;
                }
                else
                {
                    // Each failed stream is closed before the next port is tried.
                    this.Close();
                }
            }

            Debug.LogError("Cannot connect to any port after: " + timeout + " seconds");
            timeout += 5;
        }

        // Reached only when every port failed in all three rounds.
        this.OnConnectionFailed();
    }

    private IEnumerator PollMessageBytesCoroutine()
    {
        while (true)
        {
            // Ends when there is no stream or the connection is down; OnConnectionOpen starts a
            // new poller for the next connection.
            if (_dataStream == null || !_connected)
            {
                yield break;
            }

            // A stream error closes the connection, which also ends PollMessagesCoroutine at its
            // next check.
            if (!string.IsNullOrEmpty(_dataStream.Error))
            {
                Close();
                yield break;
            }

            try
            {
                // Drains every chunk available this frame until Receive returns null, then yields
                // for one frame.
                var messageBytes = _dataStream.Receive();
                while (messageBytes != null)
                {
                    _messageQueue.Enqueue(messageBytes);
                    messageBytes = _dataStream.Receive();
                }
            }
            catch (Exception exception)
            {
                Singleton<ApplicationLogger>.Instance.HandleLog(
                    $"PollMessageBytesCoroutine | {exception}",
                    exception.StackTrace,
                    LogType.Exception
                );
            }

            yield return null;
        }
    }

    private IEnumerator PollMessagesCoroutine()
    {
        while (true)
        {
            if (!_connected)
            {
                yield break;
            }

            try
            {
                // Handles each complete message at the head of the buffer, then skips the length
                // that HandleMessage read from that message's first int.
                while (_messageQueue.IsMessageReady())
                {
                    var byteArrayBuffer = _messageQueue.Buffer;
                    var skipBuffer = HandleMessage(byteArrayBuffer.Buffer);
                    byteArrayBuffer.Skip(skipBuffer);
                }
            }
            catch (Exception exception)
            {
                Singleton<ApplicationLogger>.Instance.HandleLog(
                    $"PollMessageCoroutine | {exception}",
                    exception.StackTrace,
                    LogType.Exception
                );
            }

            yield return null;
        }
    }

    private IEnumerator PingServerCoroutine()
    {
        while (true)
        {
            // Sends a ping with zero arguments every ten seconds and stops the first time it finds
            // the connection down.
            yield return new WaitForSeconds(10);
            if (_connected)
            {
                SendPingMessage(0, 0);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// An empty hook, called when all connect attempts fail or a stream reports an error;
    /// subclasses override it to react.
    /// </summary>
    protected virtual void OnConnectionFailed()
    {

    }
}

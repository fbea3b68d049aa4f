/*
 * Keeps the client's network connections. It downloads the room list over HTTP and turns each room
 * into a LobbyProperties entry, mapping its packed IPv4 address to a host name. From those entries
 * it opens the virtual lobby, tournament room and table connections. Initialize must run first,
 * because it stores the credentials that every ConnectionConfig copies and starts the download
 * that fills Lobbies; lobby lookups find nothing until that coroutine finishes. Table connections
 * stay in TableConnections from opening until a delayed disconnect or a bulk close removes them,
 * and subscribers hear of opens and closes through the two delegate fields.
 */
using System;
using Mono.Xml;
using System.Net;
using System.Linq;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

internal class ConnectionManager : Singleton<ConnectionManager>
{
    public delegate void TableConnectionOpen(TableConnection tableConnection, int tableId, string gid);

    public delegate void TableConnectionClose(TableConnection tableConnection, string tableGID);

    /// <summary>
    /// Raised after a table connection has been added to TableConnections and told to connect; when
    /// the field is null there is no subscriber and the call is skipped.
    /// </summary>
    public TableConnectionOpen OnTableConnectionOpen;
    /// <summary>
    /// Raised by the table close paths before the socket is actually closed. DisconnectFromTable
    /// raises it even when no connection has the GID, passing null as the connection;
    /// CloseAllConnections never raises it.
    /// </summary>
    public TableConnectionClose OnTableConnectionClose;

    /// <summary>
    /// Seconds that DisconnectCoroutine waits after the disconnect message before it removes and
    /// closes the connection.
    /// </summary>
    private const float DISCONNECT_DELAY = 0.5f;
    /// <summary>
    /// Spacing in seconds between successive ticket reconnects and between successive quick-start
    /// requests: three tickets connect at 0, 0.5 and 1.0 seconds.
    /// </summary>
    private const float RECONNECT_DELAY = 0.5f;
    private const float QUICK_START_DELAY = 0.5f;

    /// <summary>
    /// Filled only by GetRoomsSettingsCoroutine, which appends and never clears, so every lookup
    /// here returns null until the room list has arrived.
    /// </summary>
    public List<LobbyProperties> Lobbies = new List<LobbyProperties>();
    public List<TableConnection> TableConnections = new List<TableConnection>();
    public ConnectionConfig ConnectionConfig = new ConnectionConfig();

    public VirtualLobbyConnection VirtualLobbyConnection;

    public GameType DefaultGameType;

    /// <summary>
    /// Maps a packed IPv4 address to the host_url of the first room seen with that address; later
    /// rooms with the same address keep the first name.
    /// </summary>
    private readonly Dictionary<uint, string> _hostNameFromAddr = new Dictionary<uint, string>();

    private int _gameNumber;
    /// <summary>
    /// Zero means no room chosen yet. Connecting then picks the virtual lobby with the fewest
    /// players and stores its number here, so later reconnects return to the same room.
    /// </summary>
    private uint _virtualLobbyRoom;

    private string _xmlHost;
    private string _login;
    private string _password;
    private int _affiliateID;
    private string _localeChain;
    private int _gameInstance;

    public ConnectionManager()
    {
    }

    private Action _onRoomsListDownloaded;
    private Action _onRoomsListFailed;

    public int GameNumber
    {
        get { return _gameNumber; }
    }

    /// <summary>
    /// Closes every socket when the singleton object is destroyed, after the base class has run its
    /// own teardown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        CloseAllConnections();
    }

    /// <summary>
    /// Must run before any connect call: it stores the credentials copied into each
    /// ConnectionConfig and starts the room-list download whose callbacks report success or
    /// failure.
    /// </summary>
    public void Initialize(Action onRoomsListDownloaded, Action onRoomsListFailed, int gameNumber, uint virtualLobbyRoom,
        string xmlHost, string login, string password, int affiliateID, string localeChain, int gameInstance)
    {
        _gameNumber = gameNumber;
        _virtualLobbyRoom = virtualLobbyRoom;

        _xmlHost = xmlHost;
        _login = login;
        _password = password;
        _affiliateID = affiliateID;
        _localeChain = localeChain;

        _onRoomsListDownloaded = onRoomsListDownloaded;
        _onRoomsListFailed = onRoomsListFailed;

        _gameInstance = gameInstance;

        SetDefaultGameType(_gameNumber);

        StartCoroutine(GetRoomsSettingsCoroutine());
    }

    public void ConnectToVirtualLobby(Action onRegistered = null, Action onClosed = null, Action<string> onReject = null)
    {
        // With no stored room this picks the least-loaded VIRTUAL_LOBBY room. If no room matches,
        // or the list has not arrived, the method returns without creating a connection or calling
        // any callback.
        LobbyProperties lobbyProperties = _virtualLobbyRoom == 0
            ? FindLobby(LobbyProperties.LobbyFlag.VIRTUAL_LOBBY)
            : GetLobbyProperties(_virtualLobbyRoom);
        if (lobbyProperties == null)
            return;

        _virtualLobbyRoom = lobbyProperties.RoomNumber;

        // Ports come from the room's comma-split port text and are parsed with ushort.Parse, which
        // throws on a non-numeric or out-of-range entry.
        VirtualLobbyConnection = new VirtualLobbyConnection(
            GetConnectionConfig(lobbyProperties.Host, lobbyProperties.RoomNumber),
            GetHostNameFromAddr(ParseIPv4Address(lobbyProperties.Host)),
            lobbyProperties.Ports.ToList().ConvertAll(ushort.Parse).ToList());

        VirtualLobbyConnection.ConnectionLogicRegistered = onRegistered;
        VirtualLobbyConnection.ConnectionClosed = onClosed;
        VirtualLobbyConnection.ConnectionReject = onReject;

        VirtualLobbyConnection.Connect();
    }

    /// <summary>
    /// Builds a fresh lobby connection to the same room and carries over the closed and reject
    /// handlers from the current VirtualLobbyConnection, which therefore must not be null. The
    /// registered handler is replaced, so completing registration closes the WindowsManager window.
    /// </summary>
    public void Reconnect()
    {
        LobbyProperties lobbyProperties = _virtualLobbyRoom == 0
            ? FindLobby(LobbyProperties.LobbyFlag.VIRTUAL_LOBBY)
            : GetLobbyProperties(_virtualLobbyRoom);
        if (lobbyProperties == null)
            return;

        _virtualLobbyRoom = lobbyProperties.RoomNumber;

        // These are read before the field is overwritten, because the new object below replaces
        // the only reference to the old handlers.
        Action closedAction = VirtualLobbyConnection.ConnectionClosed;
        Action<string> rejectAction = VirtualLobbyConnection.ConnectionReject;

        VirtualLobbyConnection = new VirtualLobbyConnection(
            GetConnectionConfig(lobbyProperties.Host, lobbyProperties.RoomNumber),
            GetHostNameFromAddr(ParseIPv4Address(lobbyProperties.Host)),
            lobbyProperties.Ports.ToList().ConvertAll(ushort.Parse).ToList());

        VirtualLobbyConnection.ConnectionLogicRegistered = Singleton<WindowsManager>.Instance.CloseWindow;
        VirtualLobbyConnection.ConnectionClosed = closedAction;
        VirtualLobbyConnection.ConnectionReject = rejectAction;

        VirtualLobbyConnection.Connect();
    }

    /// <summary>
    /// Returns null when the room number is not in Lobbies; otherwise the new connection has
    /// already been asked to connect. It is not added to TableConnections here.
    /// </summary>
    public TournamentRoomConnection ConnectToTournamentRoom(int roomNumber)
    {
        LobbyProperties lobbyProperties = GetLobbyProperties((uint) roomNumber);
        if (lobbyProperties == null)
            return null;

        TournamentRoomConnection tournamentRoomConnection = new TournamentRoomConnection(
            GetConnectionConfig(lobbyProperties.Host, lobbyProperties.RoomNumber),
            GetHostNameFromAddr(ParseIPv4Address(lobbyProperties.Host)),
            lobbyProperties.Ports.ToList().ConvertAll(ushort.Parse).ToList());

        tournamentRoomConnection.Connect();

        return tournamentRoomConnection;
    }

    /// <summary>
    /// Sends a watch-table request only when the tournament is known, its room connection is open
    /// and the hero's state allows taking a seat; if any of these is missing the call does nothing.
    /// </summary>
    public void ConnectToTournament(int tournamentId)
    {
        TournamentData data = Singleton<TournamentsManager>.Instance.GetTournamentData(tournamentId);

        if (data != null)
        {
            TournamentRoomConnection tournamentRoomConnection =
                Singleton<TournamentsManager>.Instance.GetTournamentRoomConnections(data.RoomNumber);
            if (tournamentRoomConnection != null)
            {
                HeroTournamentState tournamentStatus =
                    Singleton<TournamentsManager>.Instance.GetHeroTournamentState(tournamentId);
                if (tournamentStatus != null && tournamentStatus.CanTakeSeat())
                    tournamentRoomConnection.SendUserCommandMessage(UserCommandType.EUCMD_WATCH_TABLE,
                        tournamentStatus.TableNumber);
            }
        }
    }

    public void ConnectToTable(SeatReservation seatReservation)
    {
        // Skipped when the reservation carries no ports or a table with the same GID is already
        // open, so repeated reservations for one table do not open a second socket.
        if (seatReservation.Ports.Count == 0
            || ConnectionExist(seatReservation.TableConfig.Server.GID))
            return;

        TableConnection tableConnection = InitializeTableSocketConection(seatReservation);

        OnTableConnectionOpenHandler(tableConnection, seatReservation.TableConfig.Server.TableID,
            seatReservation.TableConfig.Server.GID);
    }

    public void ConnectToTable(BuddyGame buddyGame, TableConfig tableConfig)
    {
        // Only the port text is checked here; this overload does not look for an already open
        // table with the same GID.
        if (string.IsNullOrEmpty(buddyGame.Ports))
            return;

        TableConnection tableConnection = InitializeTableSocketConection(buddyGame, tableConfig);

        OnTableConnectionOpenHandler(tableConnection, tableConfig.Server.TableID, tableConfig.Server.GID);
    }

    public void DisconnectFromTable(string tableGID)
    {
        // The connection stays in TableConnections for DISCONNECT_DELAY after this call, so
        // GetTableConnection still returns it in the meantime.
        TableConnection tableConnection = TableConnections.Find(x => x.TableGID == tableGID);

        if (tableConnection != null)
            Disconnect(tableConnection);

        OnTableConnectionCloseHandler(tableConnection, tableGID);
    }
    
    public void DisconnectFromAllTables()
    {
        // Iterates a copy, so subscribers that change TableConnections during the close event do
        // not break the loop. Each close event fires before that table's disconnect message is
        // sent.
        List<TableConnection> tableConnections = TableConnections.ToList();
        
        foreach (var tableConnection in tableConnections)
        {
            OnTableConnectionCloseHandler(tableConnection, tableConnection.TableGID);
            Disconnect(tableConnection);
        }
    }
    
    /// <summary>
    /// Unlike DisconnectFromAllTables, this sends no disconnect message and closes each socket at
    /// once, then empties the list in one step.
    /// </summary>
    public void CloseAllTable()
    {
        List<TableConnection> tableConnections = TableConnections.ToList();
        
        foreach (var tableConnection in tableConnections)
        {
            OnTableConnectionCloseHandler(tableConnection, tableConnection.TableGID);
            tableConnection.Close();
        }
        TableConnections.Clear();
    }

    public void ConnectToTable(TicketReconnection ticketReconnection, bool isReconnect = false)
    {
        if (ticketReconnection.Ports.Count == 0
            || ConnectionExist(ticketReconnection.GID))
            return;

        TableConnection tableConnection = InitializeTableSocketConection(ticketReconnection);
        // The flag is set after the helper has already called Connect on the new connection.
        tableConnection.IsReconnect = isReconnect;

        OnTableConnectionOpenHandler(tableConnection, ticketReconnection.PlayerInfo.TableID, ticketReconnection.GID);
    }

    public void ReconnectToTables(List<TicketReconnection> ticketsReconnection)
    {
        StartCoroutine(ReconnectToTablesCoroutine(ticketsReconnection));
    }

    public void RequestTableConnection(int tableCount, int stakeId, GameType gameType, long buyIn)
    {
        StartCoroutine(RequestTableConnectionCoroutine(tableCount, stakeId, gameType, buyIn));
    }

    private void OnTableConnectionOpenHandler(TableConnection tableConnection, int tableId, string gid)
    {
        if (OnTableConnectionOpen != null)
            OnTableConnectionOpen(tableConnection, tableId, gid);
    }

    private void OnTableConnectionCloseHandler(TableConnection tableConnection, string tableGID)
    {
        if (OnTableConnectionClose != null)
            OnTableConnectionClose(tableConnection, tableGID);
    }

    /// <summary>
    /// Null is ignored. Removal from TableConnections and Close happen later in
    /// DisconnectCoroutine, once DISCONNECT_DELAY has passed after the message.
    /// </summary>
    private void Disconnect(Connection connection)
    {
        if (connection != null)
        {
            connection.SendDisconnectMessage();
            StartCoroutine(DisconnectCoroutine(connection));
        }
    }

    private IEnumerator DisconnectCoroutine(Connection connection)
    {
        yield return new WaitForSeconds(DISCONNECT_DELAY);

        // Only table connections are tracked in a list; any other connection type is just closed.
        if (connection is TableConnection)
        {
            TableConnections.Remove(connection as TableConnection);
        }

        connection.Close();
    }

    #region Sockets

    public void Exit()
    {
        CloseAllConnections();
        GameController.Quit();
    }

    /// <summary>
    /// Closes sockets at once with no disconnect message and raises no close events. The lobby
    /// field is nulled, so Reconnect and quick-start requests need a new ConnectToVirtualLobby
    /// first.
    /// </summary>
    public void CloseAllConnections()
    {
        foreach (TableConnection tableConnection in TableConnections)
        {
            tableConnection.Close();
        }
        TableConnections.Clear();

        if (VirtualLobbyConnection != null)
        {
            VirtualLobbyConnection.Close();
            VirtualLobbyConnection = null;
        }
    }

    /// <summary>
    /// Returns a new list, so callers may change it without touching TableConnections.
    /// </summary>
    public List<TableConnection> GetTableConnections(uint roomNumber)
    {
        return TableConnections.FindAll(x => x.RoomNumber == roomNumber).ToList();
    }

    public TableConnection GetTableConnection(string tableGID)
    {
        return TableConnections.Find(x => x.TableGID == tableGID);
    }

    /// <summary>
    /// Matches on the table logic's GID, whereas the other lookups compare TableGID.
    /// </summary>
    private bool ConnectionExist(string gid)
    {
        return TableConnections.Find(x => x.GameTableLogic.TableGID == gid) != null;
    }

    private LobbyProperties GetLobbyProperties(uint room)
    {
        return Lobbies.Find(x => x.RoomNumber == room);
    }

    private IEnumerator ReconnectToTablesCoroutine(List<TicketReconnection> ticketsReconnection)
    {
        foreach (TicketReconnection ticket in ticketsReconnection)
        {
            ConnectToTable(ticket, true);
            yield return new WaitForSeconds(RECONNECT_DELAY);
        }
    }

    private IEnumerator RequestTableConnectionCoroutine(int tableCount, int stakeId, GameType gameType, long buyIn)
    {
        // Sends one quick-start request per table wanted, QUICK_START_DELAY apart. A tableCount of
        // zero or less sends nothing, and the lobby connection must already exist.
        for (int i = 0; i < tableCount; i++)
        {
            VirtualLobbyConnection.SendQuickStartMessage(stakeId, gameType, buyIn);
            yield return new WaitForSeconds(QUICK_START_DELAY);
        }
    }

    private IEnumerator GetRoomsSettingsCoroutine()
    {
        // The query carries only the game number; the credentials are not part of this request.
        UnityWebRequest www = UnityWebRequest.Get(string.Format("{0}/xml/rooms.php?game_number={1}", _xmlHost, _gameNumber));
        yield return www.Send();

        // Only transport failures end here. A response with an HTTP error status goes on to the
        // XML parser and fails there only if its body is not valid XML.
        if (www.isNetworkError)
        {
            if (_onRoomsListFailed != null)
                _onRoomsListFailed();
            yield break;
        }

        var sp = new SecurityParser();

        try
        {
            sp.LoadXml(www.downloadHandler.text);
        }
        catch
        {
            if (_onRoomsListFailed != null)
                _onRoomsListFailed();
            yield break;
        }

        // Each child of the root element is one room, and a root with no children counts as a
        // failed download.
        ArrayList xmlData = sp.ToXml().Children;
        if (xmlData == null || xmlData.Count == 0)
        {
            if (_onRoomsListFailed != null)
                _onRoomsListFailed();
            yield break;
        }

        for (int i = 0; i < xmlData.Count; i++)
        {
            // A missing or non-numeric number, players or flags attribute makes Parse throw, and a
            // missing port attribute makes Split throw; either ends the coroutine without calling
            // a callback.
            var roomElement = xmlData[i] as SecurityElement;

            var lobbyProperties = new LobbyProperties();
            lobbyProperties.Host = roomElement.Attribute("host");
            lobbyProperties.HostURL = roomElement.Attribute("host_url");
            lobbyProperties.RoomNumber = uint.Parse(roomElement.Attribute("number"));
            lobbyProperties.Ports = roomElement.Attribute("port").Split(',');
            lobbyProperties.Players = int.Parse(roomElement.Attribute("players"));
            lobbyProperties.Flags = uint.Parse(roomElement.Attribute("flags"));

            // Host must be an IP address literal, because IPAddress.Parse throws on any other
            // text.
            uint ipv4Address = ParseIPv4Address(lobbyProperties.Host);

            if (!_hostNameFromAddr.ContainsKey(ipv4Address))
                _hostNameFromAddr.Add(ipv4Address, lobbyProperties.HostURL);

            Lobbies.Add(lobbyProperties);
        }

        if (_onRoomsListDownloaded != null)
            _onRoomsListDownloaded();
    }

    /// <summary>
    /// Among rooms with the flag, returns the one with the fewest players. OrderBy is stable, so
    /// ties go to the earlier room: players 40, 12, 12 select the second room.
    /// </summary>
    private LobbyProperties FindLobby(LobbyProperties.LobbyFlag flag)
    {
        List<LobbyProperties> lobbies = Lobbies.FindAll(x => x.HasFlag(flag));

        if (lobbies.Count == 0)
            return null;

        return lobbies.OrderBy(x => x.Players).ToArray()[0];
    }

    /// <summary>
    /// Each overload adds the connection to TableConnections before calling Connect, so
    /// ConnectionExist already sees it if a second request for the same GID arrives.
    /// </summary>
    private TableConnection InitializeTableSocketConection(SeatReservation seatReservation)
    {
        var tableConnection = new TableConnection(GetConnectionConfig(seatReservation.Address,
                (uint) seatReservation.RoomID),
            seatReservation,
            GetHostNameFromAddr(seatReservation.Address),
            seatReservation.Ports);

        TableConnections.Add(tableConnection);

        tableConnection.Connect();

        return tableConnection;
    }

    private TableConnection InitializeTableSocketConection(TicketReconnection ticketReconnection)
    {
        var tableConnection = new TableConnection(GetConnectionConfig(ticketReconnection.Address,
                (uint) ticketReconnection.PlayerInfo.RoomNumber),
            ticketReconnection,
            GetHostNameFromAddr(ticketReconnection.Address),
            ticketReconnection.Ports);

        TableConnections.Add(tableConnection);

        tableConnection.Connect();

        return tableConnection;
    }

    private TableConnection InitializeTableSocketConection(BuddyGame buddygame, TableConfig tableConfig)
    {
        // Buddy games carry ports as comma-separated text, so "4000,4001" becomes the list 4000,
        // 4001.
        var ports = new List<ushort>(Array.ConvertAll(buddygame.Ports.Split(','), ushort.Parse));

        var tableConnection = new TableConnection(GetConnectionConfig(buddygame.Addr, (uint) buddygame.RoomNumber),
            tableConfig,
            GetHostNameFromAddr(ParseIPv4Address(buddygame.Addr)),
            ports);

        TableConnections.Add(tableConnection);

        tableConnection.Connect();

        return tableConnection;
    }

    /// <summary>
    /// Falls back to the dotted-decimal form of the address when no room supplied a host_url for
    /// it.
    /// </summary>
    private string GetHostNameFromAddr(uint hostAddr)
    {
        string hostName;
        return _hostNameFromAddr.TryGetValue(hostAddr, out hostName) ? hostName : new IPAddress(hostAddr).ToString();
    }

    /// <summary>
    /// Packs the four octets with the first one in the lowest byte, so octets a.b.c.d give d·2^24 +
    /// c·2^16 + b·2^8 + a. IPAddress(long) reads the same layout, so GetHostNameFromAddr prints the
    /// original dotted form.
    /// </summary>
    private UInt32 ParseIPv4Address(String host)
    {
        var ip = new List<byte>(IPAddress.Parse(host).GetAddressBytes()).ConvertAll(x => (uint) x).ToArray();
        return (uint) ((ip[3] << 24) + (ip[2] << 16) + (ip[1] << 8) + ip[0]);
    }

    private ConnectionConfig GetConnectionConfig(string host, uint room)
    {
        return GetConnectionConfig(ParseIPv4Address(host), room);
    }

    /// <summary>
    /// Every connection shares the login, password, affiliate and locale from Initialize; only the
    /// host address and the room number differ.
    /// </summary>
    private ConnectionConfig GetConnectionConfig(uint host, uint room)
    {
        return new ConnectionConfig
        {
            ServerHostServerAddrConnectedByClient = host,
            AccessID = 0,
            AccessSID = string.Empty,
            AccessLogin = _login,
            AccessPassword = _password,
            AccessAffiliateID = _affiliateID.ToString(),
            AccessRoomNumber = room,
            AccessLID = 1,
            AccessLanguage = _localeChain
        };
    }

    /// <summary>
    /// Game numbers 3000, 3001 and 3006 select Texas, Omaha and five-card draw. Any other number
    /// leaves DefaultGameType at its current value.
    /// </summary>
    private void SetDefaultGameType(int gameNumber)
    {
        switch (gameNumber)
        {
            case 3000:
                DefaultGameType = GameType.POKER_TEXAS;
                break;
            case 3001:
                DefaultGameType = GameType.POKER_OMAHA;
                break;
            case 3006:
                DefaultGameType = GameType.POKER_5CARD_DRAW;
                break;
        }
    }

    #endregion Sockets

    /// <summary>
    /// One room entry read from rooms.php. Ports keeps the raw strings, and each connect call
    /// parses them again.
    /// </summary>
    public class LobbyProperties
    {
        public string Host;
        public string HostURL;
        public uint RoomNumber;
        public string[] Ports;
        public int Players;
        public uint Flags;

        /// <summary>
        /// Bit test: Flags 288 holds VIRTUAL_LOBBY (256) and MAIN_LOBBY (32), so both return true
        /// while VIP (4) returns false. CLOSE is zero and so never tests true.
        /// </summary>
        public bool HasFlag(LobbyFlag flag)
        {
            return (Flags & (uint) flag) != 0;
        }

        public enum LobbyFlag
        {
            CLOSE = 0,
            TOURNAMENT_ROOM = 1 << 1,
            VIP = 1 << 2,
            REAL_MONEY = 1 << 3,
            GAME_CHIPS = 1 << 4,
            MAIN_LOBBY = 1 << 5,
            TOURNAMENT_LOBBY = 1 << 6,
            TOURNAMENT_SITANDGO_POOL = 1 << 7,
            VIRTUAL_LOBBY = 1 << 8,
            FAST_LOBBY = 1 << 12,
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Messages;
using PokerServer;
using Xunit;

public class ServerTests : IDisposable
{
    private readonly GameServer _server;
    private readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public ServerTests()
    {
        var settings = new Settings { HttpPort = FreePort(), LobbyPort = FreePort(), TablePort = FreePort(), TournamentPort = FreePort(), BotDelayMs = 0, SitAndGoSize = 2, SitAndGoStartMs = 0 };
        _server = new GameServer(settings);
        _server.Start();
    }

    public void Dispose()
    {
        _server.Dispose();
        _http.Dispose();
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // A socket peer speaking through the client's own serializer and structures.
    private sealed class Client : IDisposable
    {
        private readonly TcpClient _tcp = new TcpClient();
        private readonly Peer _peer;

        public Client(int port)
        {
            _tcp.Connect(IPAddress.Loopback, port);
            _peer = new Peer(_tcp);
        }

        public void Send(byte[] frame) => _peer.Send(frame);

        public (MessageType type, BinaryReader body) Read()
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            return _peer.ReadAsync(timeout.Token).GetAwaiter().GetResult();
        }

        public BinaryReader Until(MessageType wanted)
        {
            while (true)
            {
                var (type, body) = Read();
                if (type == wanted) return body;
            }
        }

        public void Login(string login, string passwordMd5, TableConfig table = null)
        {
            Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CONNECT_EXTENDED, 3000, 16777985, 1, "unity3d_web", "1.0"));
            Assert.Equal(MessageType.IGM_ACCEPT, Read().type);
            Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CODEOFF));
            var config = new ConnectionConfig { AccessLogin = login, AccessPassword = passwordMd5 };
            Send(ConnectionMessageSerializer.SerializeMessage<ConnectionConfig, byte, TableConfig>(MessageType.IGM_ACCESS, config, 0, table ?? new TableConfig()));
        }

        public void Dispose() => _peer.Dispose();
    }

    private (string login, string password) NewGuest()
    {
        string xml = _http.GetStringAsync($"http://127.0.0.1:{_server.Settings.HttpPort}/xml/gdapi.php?action=new_guest&game_number=3000&mode=xml&sig=x").Result;
        XElement response = XElement.Parse(xml);
        return ((string)response.Element("login"), (string)response.Element("password"));
    }

    [Fact]
    public void NewGuestLogsInToTheLobbyAndGetsSessionMoneyAndRegistrationEnd()
    {
        var (login, password) = NewGuest();
        using var lobby = new Client(_server.Settings.LobbyPort);
        lobby.Login(login, State.Md5(password));

        Assert.Equal(MessageType.IGM_ROOM, lobby.Read().type);
        var (type, body) = lobby.Read();
        Assert.Equal(MessageType.IGM_SESSION, type);
        var session = new PlayerInfo();
        session.Deserialize(body);
        Assert.Equal(login, session.Nick);
        var player = new Player();
        player.Deserialize(lobby.Until(MessageType.IGM_PLAYER));
        Assert.Equal(session.ID, player.Info.ID);
        Assert.Equal(State.StartMoney, player.Money.Money);
        Assert.Equal(MessageType.IGM_REGISTRATION_END, lobby.Read().type);
    }

    [Theory]
    [InlineData("nobody", "Unknown account")]
    [InlineData(null, "Wrong password")]
    public void BadLobbyLoginIsRejectedWithAReason(string login, string reason)
    {
        var guest = NewGuest();
        using var lobby = new Client(_server.Settings.LobbyPort);
        lobby.Login(login ?? guest.login, State.Md5("not the password"));

        var (type, body) = lobby.Read();
        Assert.Equal(MessageType.IGM_CONNECTION_REJECT, type);
        Assert.StartsWith(reason, body.ReadUTFString());
    }

    [Fact]
    public void QuickStartSeatsTheHeroWhoPlaysAHandToItsEndWithChipsKept()
    {
        var (login, password) = NewGuest();
        using var lobby = new Client(_server.Settings.LobbyPort);
        lobby.Login(login, State.Md5(password));
        lobby.Until(MessageType.IGM_REGISTRATION_END);
        lobby.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_QUICK_START, 1, 0, 0L));
        var reservation = new SeatReservation();
        reservation.Deserialize(lobby.Until(MessageType.IGM_SEAT_RESERVATION_ASK));

        using var table = new Client(reservation.Ports[0]);
        reservation.TableConfig.Server.Mode = TableConfig.TCFG_WATCH;
        table.Login(login, State.Md5(password), reservation.TableConfig);
        var ticket = new TicketBuyin();
        ticket.Deserialize(table.Until(MessageType.IGM_BUYIN));
        long buyIn = ticket.MinRequired;
        table.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_BUYIN, new TicketBuyin { MoneyRequested = buyIn }));

        long botChips = 3 * 100 * reservation.TableConfig.MoneyStructureLb;
        long[] stacks = null, bets = null;
        while (true)
        {
            var (type, body) = table.Read();
            if (type == MessageType.IGM_BOARD_DATA)
            {
                var board = new PokerBoardData();
                board.Deserialize(body);
                bets = board.BetsHand;
                if (board.AnswerCategory != PokerAnswerCategory.GAME) continue;
                Assert.Single(board.PlayerCards, c => c.Cards.Count == 2 && c.Cards.All(id => id >= 0 && id < 52));
                var query = new PokerQuery { Step = board.Step, AnswerCategory = board.AnswerCategory, QueryType = board.ActionsPossible[2] ? PokerQueryType.CHECK : PokerQueryType.CALL };
                table.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_POKER_QUERY, query));
            }
            else if (type == MessageType.IGM_GAME_STATUS)
            {
                var status = new GameInterfaceStatus();
                status.Deserialize(body);
                stacks = status.Money;
            }
            else if (type == MessageType.IGM_POKER_HAND_HISTORY)
            {
                var element = new PokerHandHistoryElement();
                element.Deserialize(body);
                if (element.Text.Contains("</hand>")) break;
            }
        }

        Assert.Equal(botChips + buyIn, stacks.Zip(bets, (money, bet) => money - bet).Sum());
        Assert.Equal(State.StartMoney - buyIn, _server.State.Find(login).Money);
        Assert.Equal(1, _server.State.Find(login).HandsPlayed);
    }

    [Fact]
    public void SitAndGoRegistrationStartsATableThatPlaysUntilOneIsLeftAndPaysTheWinner()
    {
        var (login, password) = NewGuest();
        using var lobby = new Client(_server.Settings.LobbyPort);
        lobby.Login(login, State.Md5(password));
        BinaryReader list = lobby.Until(MessageType.IGM_TOURNAMENTS);
        var open = Enumerable.Range(0, list.ReadInt32()).Select(_ => { var config = new TournamentConfig(); config.Deserialize(list); return config; }).ToList();
        int tournamentId = open.Single(c => c.TemplateID == 1).TournamentID;
        lobby.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_USER_COMMAND, (int)UserCommandType.EUCMD_TOURNAMENT_JOIN, tournamentId));
        var reservation = new SeatReservation();
        reservation.Deserialize(lobby.Until(MessageType.IGM_SEAT_RESERVATION_ASK));

        using var table = new Client(reservation.Ports[0]);
        table.Login(login, State.Md5(password), reservation.TableConfig);
        Assert.Equal(tournamentId, table.Until(MessageType.IGM_TOURNAMENT).ReadInt32());
        while (true)
        {
            var (type, body) = table.Read();
            if (type == MessageType.IGM_TOURNAMENT_RESULTS)
            {
                int count = body.ReadInt32();
                int heroPlace = Enumerable.Range(0, count).Select(_ =>
                {
                    int place = body.ReadInt32();
                    body.ReadBytes(20);
                    var player = new PlayerInfoMini();
                    player.Deserialize(body);
                    return player.Nick == login ? place : 0;
                }).Max();
                Assert.Equal(State.StartMoney + (heroPlace == 1 ? 1000 : -1000), _server.State.Find(login).Money);
                return;
            }
            if (type != MessageType.IGM_BOARD_DATA) continue;
            var board = new PokerBoardData();
            board.Deserialize(body);
            if (board.AnswerCategory == PokerAnswerCategory.GAME)
                table.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_POKER_QUERY, new PokerQuery { Step = board.Step, AnswerCategory = board.AnswerCategory, QueryType = PokerQueryType.CALL }));
        }
    }
}

// The game server stand-in: a console program on 127.0.0.1 serving the client what the company's
// servers would: the XML host over HTTP (rooms, login and registration feeds, maintenance, shop,
// missions, analytics) and the socket rooms over TCP (the virtual lobby, cash tables, a tournament
// room). Every answer comes from what the client sent and this server's state, kept in memory.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PokerServer
{
    public class Settings
    {
        public int HttpPort = Read("SERVER_HTTP_PORT", 8080);
        public int LobbyPort = Read("SERVER_LOBBY_PORT", 7000);
        public int TablePort = Read("SERVER_TABLE_PORT", 7100);
        public int TournamentPort = Read("SERVER_TOURNAMENT_PORT", 7200);
        public int EventStartMs = Read("SERVER_EVENT_START_MS", 600000);
        public int FreeEntrySeconds = Read("SERVER_ARENA_FREE_ENTRY_S", 3600);
        public bool Maintenance = Read("SERVER_MAINTENANCE", 0) == 1;
        public int BotDelayMs = Read("SERVER_BOT_DELAY_MS", 700);
        public int HandEndMs = Read("SERVER_HAND_END_MS", 2000);
        public int SitAndGoSize = Read("SERVER_SNG_PLAYERS", 3);
        public int SitAndGoStartMs = Read("SERVER_SNG_START_MS", 5000);
        public string CrmFile = Environment.GetEnvironmentVariable("SERVER_CRM_FILE") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "crm.json");
        public int SeatKeepMs = Read("SERVER_SEAT_KEEP_MS", 60000);

        private static int Read(string name, int value)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : value;
        }
    }

    public class GameServer : IDisposable
    {
        public readonly Settings Settings;
        public readonly State State = new State();
        public readonly HttpHost Http;
        public readonly Lobby Lobby;
        public readonly Tables Tables;
        public readonly Tournaments Tournaments;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();

        public GameServer(Settings settings)
        {
            Settings = settings;
            Http = new HttpHost(this);
            Tables = new Tables(this);
            Lobby = new Lobby(this);
            Tournaments = new Tournaments(this);
        }

        public CancellationToken Stopping => _stop.Token;

        public void Start()
        {
            Http.Start();
            Lobby.Start();
            Tables.Start();
            Tournaments.Start();
        }

        public void Dispose()
        {
            _stop.Cancel();
            Http.Stop();
            Lobby.Stop();
            Tables.Stop();
            Tournaments.Stop();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var settings = new Settings();
            using var server = new GameServer(settings);
            server.Start();
            Console.WriteLine("Poker server stand-in on 127.0.0.1");
            Console.WriteLine("  HTTP (XML host, shop, missions): " + settings.HttpPort);
            Console.WriteLine("  virtual lobby: " + settings.LobbyPort);
            Console.WriteLine("  cash tables: " + settings.TablePort);
            Console.WriteLine("  tournament room: " + settings.TournamentPort);
            Console.WriteLine("  maintenance: " + (settings.Maintenance ? "in progress" : "no"));
            Console.WriteLine("Client settings: POKER_XML_HOST=http://127.0.0.1:" + settings.HttpPort
                + " POKER_PAY_HOST=http://127.0.0.1:" + settings.HttpPort
                + " POKER_MISSIONS_URL=http://127.0.0.1:" + settings.HttpPort + "/missions/info");
            Console.WriteLine("Ctrl+C stops.");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
        }
    }
}

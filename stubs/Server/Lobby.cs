// Stand-in for the company's virtual lobby server, and the socket handshake every room shares.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PokerServer
{
    // The handshake every socket room shares: CONNECT_EXTENDED → ACCEPT; CODEOFF;
    // ACCESS (ConnectionConfig, byte 0, TableConfig) → the account checked, or CONNECTION_REJECT(str).
    public abstract class Room
    {
        protected readonly GameServer Server;
        private TcpListener _listener;

        protected Room(GameServer server)
        {
            Server = server;
        }

        protected State State => Server.State;

        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await _listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => RunAsync(client));
                }
            });
        }

        public void Stop() => _listener?.Stop();

        private async Task RunAsync(TcpClient client)
        {
            using var peer = new Peer(client);
            Session session = null;
            try
            {
                while (!Server.Stopping.IsCancellationRequested)
                {
                    var (type, body) = await peer.ReadAsync(Server.Stopping);
                    switch (type)
                    {
                        case MessageType.IGM_CONNECT_EXTENDED:
                            peer.Send(MessageType.IGM_ACCEPT);
                            break;
                        case MessageType.IGM_CODEOFF:
                            break;
                        case MessageType.IGM_ACCESS:
                            ConnectionConfig config = body.ReadConnectionConfig();
                            body.ReadByte();
                            var table = new TableConfig();
                            table.Deserialize(body);
                            Account account = State.Authenticate(config.AccessLogin, config.AccessPassword, out string reason);
                            if (account == null)
                            {
                                peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CONNECTION_REJECT, reason));
                                return;
                            }
                            session = new Session { Peer = peer, Account = account, Config = config };
                            if (!Accept(session, table))
                                return;
                            break;
                        case MessageType.IGM_PING:
                            int id = body.ReadInt32(), count = body.ReadInt32();
                            if (count > 1)
                                peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_PING, id, count - 1));
                            break;
                        case MessageType.IGM_DISCONNECT:
                            if (session != null) session.Disconnected = true;
                            return;
                        default:
                            try
                            {
                                if (session != null)
                                    Handle(session, type, body);
                            }
                            catch (Exception e) when (e is EndOfStreamException || e is Newtonsoft.Json.JsonException || e is FormatException || e is InvalidCastException)
                            {
                                Console.WriteLine(GetType().Name + ": bad " + type + ": " + e.Message);
                            }
                            break;
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is EndOfStreamException || e is OperationCanceledException || e is ObjectDisposedException || e is SocketException)
            {
            }
            finally
            {
                if (session != null)
                    Closed(session);
            }
        }

        protected abstract bool Accept(Session session, TableConfig table);

        protected abstract void Handle(Session session, MessageType type, BinaryReader body);

        protected virtual void Closed(Session session)
        {
        }

        public static PlayerInfo Info(Account account, int roomNumber)
        {
            return new PlayerInfo
            {
                ID = account.Id, RID = account.Id, SID = account.Sid, Nick = account.Login,
                VIP = account.Guest ? PlayerInfo.ACCESS_GUEST : PlayerInfo.ACCESS_PLAYER,
                Created = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), GameNumber = 3000, RoomNumber = roomNumber,
                InitialRoomFlags = new BitArray32()
            };
        }

        protected void SendSession(Session session, int roomNumber)
        {
            session.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_SESSION, Info(session.Account, roomNumber)));
        }

        public static void SendPlayer(Peer peer, Account account)
        {
            var player = new Player { Info = Info(account, HttpHost.LobbyRoom) };
            player.Money.Money = account.Money;
            player.Money.MoneyWon = account.MoneyWon;
            player.Money.MoneyLost = account.MoneyLost;
            player.ResultsPoker.GC = account.HandsPlayed;
            peer.Send(MessageType.IGM_PLAYER, w => w.WritePlayer(player));
        }

        public static void SendGameLogic(Peer peer, string command, object payload)
        {
            string json = payload as string ?? JsonConvert.SerializeObject(payload);
            peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_GAME_LOGIC_MESSAGE, command, json));
        }
    }

    public class Session
    {
        public Peer Peer;
        public Account Account;
        public ConnectionConfig Config;
        public object Data;
        public bool Disconnected;
    }

    // The virtual lobby: registration (ROOM, SESSION, PLAYER, REGISTRATION_END), the game-logic
    // requests answered from the account, user commands, and quick start → SEAT_RESERVATION_ASK.
    public class Lobby : Room
    {
        public static readonly string[] MissionIds = { "play_hands", "win_hands", "win_showdown" };
        public static readonly (int id, long sb, long lb)[] Stakes = { (1, 50, 100), (2, 100, 200), (3, 250, 500), (4, 500, 1000), (5, 1000, 2000) };
        private readonly ConcurrentDictionary<int, Session> _online = new ConcurrentDictionary<int, Session>();
        private JToken _promotions;
        public readonly Friends Friends;

        public Lobby(GameServer server) : base(server)
        {
            Friends = new Friends(server);
            server.State.MoneyChanged += account =>
            {
                if (_online.TryGetValue(account.Id, out Session session))
                    SendPlayer(session.Peer, account);
            };
        }

        public int OnlineCount => _online.Count;

        public void Broadcast(MessageType type, Action<BinaryWriter> body)
        {
            byte[] frame = Wire.Frame(type, body);
            foreach (Session session in _online.Values)
                session.Peer.Send(frame);
        }

        public void SendTo(Account account, MessageType type, Action<BinaryWriter> body)
        {
            if (_online.TryGetValue(account.Id, out Session session))
                session.Peer.Send(type, body);
        }

        public void SendGameLogicTo(Account account, string command, object payload)
        {
            if (_online.TryGetValue(account.Id, out Session session))
                SendGameLogic(session.Peer, command, payload);
        }

        public void Start()
        {
            _promotions = JObject.Parse(File.ReadAllText(Server.Settings.CrmFile))["promotions"];
            Start(Server.Settings.LobbyPort);
        }

        public static string MissionDescription(string id) => id switch
        {
            "play_hands" => "Play 3 hands",
            "win_hands" => "Win 3 hands",
            _ => "Win a hand at showdown"
        };

        protected override bool Accept(Session session, TableConfig table)
        {
            var room = new RoomConfig
            {
                ConfigGameName = "Poker", ConfigGameNumber = 3000, ConfigRoomName = "Virtual lobby", ConfigRoomNumber = HttpHost.LobbyRoom,
                RuntimeTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), RuntimeAddr = 0x0100007F
            };
            room.RuntimePorts.Add((ushort)Server.Settings.LobbyPort);
            room.RuntimeFlags[RoomConfig.ERTM_VIRTUAL_LOBBY] = true;
            session.Peer.Send(MessageType.IGM_ROOM, w => w.WriteRoom(room));
            SendSession(session, HttpHost.LobbyRoom);
            SendPlayer(session.Peer, session.Account);
            session.Peer.Send(MessageType.IGM_REGISTRATION_END);
            _online[session.Account.Id] = session;
            Server.Tournaments.SendList(session.Peer, session.Account);
            Friends.LoggedIn(session);
            SendStats(session.Peer, session.Account, "player_stats_poker");
            AskReconnect(session);
            return true;
        }

        // RECONNECT_ASK: a ticket (PlayerInfo, GID, address, ports, times) for each cash table keeping the player's seat.
        private void AskReconnect(Session session)
        {
            var kept = Server.Tables.Keeping(session.Account);
            if (kept.Count == 0)
                return;
            session.Peer.Send(MessageType.IGM_RECONNECT_ASK, w =>
            {
                w.Write(kept.Count);
                foreach (CashTable table in kept)
                {
                    PlayerInfo info = Info(session.Account, HttpHost.CashRoom);
                    info.TableNumber = info.TableID = table.Config.Server.TableID;
                    info.Serialize(w);
                    w.WriteUTFString(table.Config.Server.GID);
                    w.Write(0x0100007Fu);
                    w.Write(1);
                    w.Write((ushort)Server.Settings.TablePort);
                    w.Write(0UL);
                    w.Write(0u);
                }
            });
        }

        protected override void Closed(Session session)
        {
            _online.TryRemove(new KeyValuePair<int, Session>(session.Account.Id, session));
            Friends.LoggedOut(session);
        }

        protected override void Handle(Session session, MessageType type, BinaryReader body)
        {
            switch (type)
            {
                case MessageType.IGM_GAME_LOGIC_MESSAGE:
                    string command = body.ReadUTFString();
                    string payload = body.ReadUTFString();
                    GameLogic(session, command, string.IsNullOrWhiteSpace(payload) ? new JObject() : JToken.Parse(payload));
                    break;
                case MessageType.IGM_USER_COMMAND:
                    UserCommand(session, (UserCommandType)body.ReadInt32(), body.ReadInt32());
                    break;
                case MessageType.IGM_QUICK_START:
                    QuickStart(session, body.ReadInt32(), body.ReadInt32(), body.ReadInt64());
                    break;
                case MessageType.IGM_INVITE_PLAYER_TO_GAME:
                    body.ReadInt32();
                    Friends.Invite(session, body.ReadInt32(), body.ReadInt32());
                    break;
            }
        }

        private void UserCommand(Session session, UserCommandType command, int data)
        {
            Account a = session.Account;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch ((int)command)
            {
                case 56: // ABTEST
                    SendGameLogic(session.Peer, "mobile_abtests", new Dictionary<string, string> { ["new_dashboard"] = a.Id % 2 == 0 ? "A" : "B" });
                    break;
                case 58: // JACKPOT_ARENA_INFO
                    Server.Tournaments.SendArenaInfo(session.Peer, a);
                    break;
                case 52: // PROG_BONUS_INFO
                case 53: // PROG_BONUS_CLAIM: the day's prize of the week (the seventh day's up to its value), then the next day a day later
                    long[] week = Enumerable.Range(1, 7).Select(d => d * 1000L).ToArray();
                    lock (a)
                        if ((int)command == 53 && now >= a.BonusReadyAt)
                        {
                            State.Move(a, a.BonusDays == 6 ? 1 + State.Next((int)week[6]) : week[a.BonusDays]);
                            a.BonusDays = (a.BonusDays + 1) % week.Length;
                            a.BonusReadyAt = now + 86400;
                        }
                    SendGameLogic(session.Peer, "progressive_bonus", new
                    {
                        points = a.HandsPlayed, points_to_stay = 10, points_to_advance = 50, current_level = a.HandsPlayed / 50, previous_level = 0,
                        days_claimed = a.BonusDays, bonus_ready = now >= a.BonusReadyAt, bonus_ready_timestamp = Math.Max(now, a.BonusReadyAt),
                        week_prizes = week.Select((value, d) => new { type = d == 6 ? "random" : "gc", value })
                    });
                    break;
                case 3: // QUICK_START
                    QuickStart(session, data, 0, 0);
                    break;
                case 4: // TOURNAMENT_JOIN
                case 57: // TOURNAMENT_JOIN_BY_TEMPLATE
                case 59: // JACKPOT_ARENA_FREE_ENTRY
                    Server.Tournaments.Register(session, data, (int)command);
                    break;
                case 5: // TOURNAMENT_LEAVE
                    Server.Tournaments.Unregister(session, data);
                    break;
                case 60: // TOURNAMENT_POKER_CONFIG
                    Server.Tournaments.SendPokerConfig(session.Peer, data);
                    break;
                case 51: // RESERVE_RANDOM_SEAT at the table with that ID
                    CashTable table = Server.Tables.Find(data);
                    if (table != null)
                        session.Peer.Send(MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(Friends.Reservation(table)));
                    break;
            }
        }

        private void GameLogic(Session session, string command, JToken request)
        {
            Account a = session.Account;
            Peer peer = session.Peer;
            switch (command)
            {
                case "get_client_settings":
                    SendGameLogic(peer, "client_settings", a.ClientSettings == "{}" ? "{\"UnityWeb\":{}}" : a.ClientSettings);
                    break;
                case "set_client_settings":
                    a.ClientSettings = request.ToString(Formatting.None);
                    SendGameLogic(peer, "client_settings", a.ClientSettings);
                    break;
                case "cash_grind_request":
                    CashGrind(peer, a, request);
                    break;
                case "vip_program_request":
                    Vip(peer, a, request);
                    break;
                case "missions_request":
                    Missions(peer, a, (string)request["request"], (int?)request["slot"] ?? -1);
                    break;
                case "get_grind_case":
                    SendGameLogic(peer, "grind_case", new { playerId = a.Id, gamechips_amount = a.HandsPlayed * 10L, payment_amount_min = 199, payment_amount_max = 999 });
                    break;
                case "get_player_stats_poker":
                    int playerId = (int?)request["playerId"] ?? a.Id;
                    Account who = State.Get(playerId) ?? a;
                    SendStats(peer, who, who == a ? "player_stats_poker" : "other_player_stats_poker");
                    break;
                case "get_mutual_friends_count":
                    // every other account is a friend: the two players share all accounts but their own
                    int friendOf = (int?)request["playerId"] ?? 0, shared = State.All().Count(x => x.Id != a.Id && x.Id != friendOf);
                    SendGameLogic(peer, "mutual_friends_count", new { playerId = friendOf, mutual_friends_count = shared, common_friends_count = shared });
                    break;
                case "get_planned_tournaments":
                    Server.Tournaments.SendTemplates(peer);
                    break;
                case "get_subscribe_offer":
                case "claim_subscribe_offer_installment":
                    SubscribeOffer(peer, a, command == "claim_subscribe_offer_installment");
                    break;
                case "crm_promotion_request":
                    SendGameLogic(peer, "crm_promotion_info", new JObject { ["promotions"] = new JArray(Promotions().Where(p => !a.CrmClaimed.Contains((int)p["id"])
                        && !((string)p["type"] == "first_time_offer" && a.OfferBought > 0))) });
                    break;
                case "crm_promotion_claim":
                    int promotionId = (int?)request["promotion_id"] ?? 0;
                    JToken promotion = Promotions().FirstOrDefault(p => (int)p["id"] == promotionId);
                    string claim = promotion == null ? "not_found" : "claimed";
                    lock (a)
                        if (promotion != null && a.CrmClaimed.Add(promotionId))
                        {
                            State.Move(a, promotion["prizes"]?.Where(p => (string)p["type"] == "gc").Sum(p => (long)p["value"]) ?? 0);
                            claim = "ok";
                        }
                    SendGameLogic(peer, "crm_promotion_claim", new { promotion_id = promotionId, status = claim });
                    break;
            }
        }

        // The operator's promotions (SERVER_CRM_FILE, read at the start), as CrmService reads them, each with the
        // prizes a claim pays; those ended are left out.
        private IEnumerable<JToken> Promotions()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return _promotions.Where(p => ((long?)p["end_timestamp"] ?? 0) == 0 || (long)p["end_timestamp"] > now);
        }

        // The first-time offer: ready until bought; then one installment a period, each claimed once.
        private void SubscribeOffer(Peer peer, Account a, bool claim)
        {
            const long amount = 5000, period = 86400;
            const int count = 7;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            object offer;
            lock (a)
            {
                int current = a.OfferBought == 0 ? -1 : (int)Math.Min((now - a.OfferBought) / period, count - 1);
                if (claim && current >= 0 && a.InstallmentsClaimed.Add(current))
                    State.Move(a, amount);
                offer = new
                {
                    installment_amount = amount, installment_count = count, installment_frequency = period,
                    status = a.OfferBought == 0 ? "ready" : a.InstallmentsClaimed.Count == count ? "finished" : "active",
                    claimed = a.OfferBought > 0, current_installment = current,
                    installment_claimed = Enumerable.Range(0, count).Select(a.InstallmentsClaimed.Contains),
                    next_installment_timestamp = a.OfferBought == 0 ? 0 : a.OfferBought + (current + 1) * period,
                    prizes = new[] { new { type = "gift_points", value = 50L } }
                };
            }
            SendGameLogic(peer, "subscribe_offer", offer);
        }

        // The player's own statistics, also pushed after login and after each hand.
        public void SendStats(Account account)
        {
            if (_online.TryGetValue(account.Id, out Session session))
                SendStats(session.Peer, account, "player_stats_poker");
        }

        private static void SendStats(Peer peer, Account who, string command)
        {
            object stats = new[] { new { games_present = who.HandsPlayed, games_showdown_won = who.HandsWon, cash_games_played = who.HandsPlayed,
                cash_games_biggest_pot_won = who.BiggestPot, cash_games_money_won = who.MoneyWon, biggest_bankroll = who.BiggestBankroll } };
            SendGameLogic(peer, command,
                new { playerId = who.Id, lifetime_stats = stats, session_stats = stats, tournament_stats = Array.Empty<object>(), jackpot_arena_stats = Array.Empty<object>() });
        }

        private static int StakeIndex(long lb) => Array.FindIndex(Stakes, s => s.lb == lb);

        // The cash grind: a milestone (ring) of three levels (cards) that the points of cash hands fill
        // (points_per_stake of the table's stakes); the arena grind: three trophies that arena rounds fill
        // (the arena modifiers). Each level, milestone and trophy pays its prize once, when claimed.
        private static readonly long[] GrindLevels = { 40, 200, 500 };
        private static readonly long[] ArenaMilestones = { 100, 200, 300 };
        private static readonly long[] PointsPerPreliminary = { 10, 20 }, PointsPerJackpotRound = { 50, 100 };
        private static IEnumerable<long> PointsPerStake => Stakes.Select(s => (long)(StakeIndex(s.lb) + 1) * 10);

        private static long ArenaPrize(int milestone) => 5000L << milestone;

        private void CashGrind(Peer peer, Account a, JToken request)
        {
            switch ((string)request["action"])
            {
                case "stakes_modifiers":
                    SendGameLogic(peer, "cash_grind_stakes_modifiers", new[] { new { bb_min = 0, bb_max = 50, modifier = 0.5f }, new { bb_min = 50, bb_max = 1000000, modifier = 1f } });
                    break;
                case "arena_modifiers":
                    SendGameLogic(peer, "arena_grind_stakes_modifiers", new { points_per_arena_preliminary = PointsPerPreliminary, points_per_jackpot_arena = PointsPerJackpotRound });
                    break;
                case "claim_level":
                    int level = (int?)request["level"] ?? -1;
                    lock (a)
                        if (level >= 0 && level < GrindLevels.Length && a.GrindPoints >= GrindLevels[level] && a.GrindLevelsClaimed.Add(level))
                            State.Move(a, GrindLevels[level] * 10);
                    SendGrind(peer, a);
                    break;
                case "claim_milestone":
                    lock (a)
                        if (a.GrindLevelsClaimed.Count == GrindLevels.Length && !a.GrindMilestoneClaimed)
                        {
                            a.GrindMilestoneClaimed = true;
                            State.Move(a, 10000);
                        }
                    SendGrind(peer, a);
                    break;
                case "claim_arena_milestone":
                    lock (a)
                        if (a.ArenaMilestonesClaimed < ArenaMilestones.Length && a.ArenaPoints >= ArenaMilestones[a.ArenaMilestonesClaimed])
                        {
                            a.ArenaPoints -= ArenaMilestones[a.ArenaMilestonesClaimed];
                            State.Move(a, ArenaPrize(a.ArenaMilestonesClaimed++));
                        }
                    SendGrind(peer, a);
                    break;
                default:
                    SendGrind(peer, a);
                    SendGameLogic(peer, "cash_grind_basic_info", new { playerId = a.Id, milestone = a.GrindMilestoneClaimed ? 1 : 0, arena_milestone = a.ArenaMilestonesClaimed });
                    SendGameLogic(peer, "cash_grind_status", new { add_points = 0L, level_points = GrindLevels.Select(r => Math.Min(a.GrindPoints, r)), points_per_stake = PointsPerStake, modifiers = Array.Empty<object>() });
                    // per table count, the highest stakes the bankroll covers with 40 big blinds a table (else the lowest)
                    var autoStakes = Enumerable.Range(1, 4).Select(n => (n, s: Stakes.LastOrDefault(x => x.lb * 40 * n <= a.Money) is var fit && fit.id != 0 ? fit : Stakes[0]));
                    SendGameLogic(peer, "auto_stakes", new { cash = autoStakes.Select(x => new { tables_count = x.n, stakes_id = x.s.id, sb = x.s.sb, lb = x.s.lb }), cash_omaha = Array.Empty<object>() });
                    SendTablesSummary(peer);
                    break;
            }
        }

        private static void SendGrind(Peer peer, Account a)
        {
            object grind;
            lock (a)
            {
                int current = a.ArenaMilestonesClaimed;
                grind = new
                {
                    collection = new[] { new { claimed = a.GrindMilestoneClaimed, levels_count = GrindLevels.Length, prizes = new[] { new { type = "gc", value = 10000L } } } },
                    milestone = GrindLevels.Select((r, i) => new { claimed = a.GrindLevelsClaimed.Contains(i), points = Math.Min(a.GrindPoints, r), points_required = r, prizes = new[] { new { type = "gc", value = r * 10 } } }).ToList(),
                    points_per_stake = PointsPerStake,
                    arena_collection = new[] { "bronze", "silver", "golden" }.Select((item, i) => new { claimed = i < current, item, prizes = new[] { new { type = "gc", value = ArenaPrize(i) } } }),
                    arena_milestone = current < ArenaMilestones.Length ? new { points = Math.Min(a.ArenaPoints, ArenaMilestones[current]), points_required = ArenaMilestones[current] } : null,
                    points_per_arena_type = new[] { PointsPerPreliminary[0], PointsPerJackpotRound[0] }
                };
            }
            SendGameLogic(peer, "cash_grind", grind);
        }

        // After a cash hand: the points of the table's stakes, and cash_grind_status on the player's table
        // connection with the points of each level.
        public void GrindHand(Session table, Account a, long lb)
        {
            long add = (StakeIndex(lb) + 1) * 10L, points;
            lock (a)
                points = a.GrindPoints += add;
            SendGameLogic(table.Peer, "cash_grind_status", new { add_points = add, level_points = GrindLevels.Select(r => Math.Min(points, r)), points_per_stake = PointsPerStake, modifiers = Array.Empty<object>() });
        }

        // After an arena round: its points (the bronze arena's) to each player, and the grind again.
        public void ArenaPlayed(Account a, int round)
        {
            lock (a)
                a.ArenaPoints += (round == 0 ? PointsPerPreliminary : PointsPerJackpotRound)[0];
            if (_online.TryGetValue(a.Id, out Session session))
                SendGrind(session.Peer, a);
        }

        private void SendTablesSummary(Peer peer)
        {
            var summary = Stakes.Select(s =>
            {
                int players = Server.Tables.PlayersAt(s.lb);
                return new { sb = s.sb, lb = s.lb, ante = 0L, betting = "NL", players_count = players, stakes_id = s.id, category = ((StakeGroup)Math.Min(StakeIndex(s.lb), (int)StakeGroup.HIGH)).ToString(),
                    empty_tables = players == 0 ? 1 : 0, full_tables = 0, not_full_not_empty_tables = players == 0 ? 0 : 1 };
            });
            SendGameLogic(peer, "tables_summary", new { cash = new[] { new { table_size = 6, summary } }, cash_omaha = Array.Empty<object>(), fast = Array.Empty<object>() });
        }

        private void Vip(Peer peer, Account a, JToken request)
        {
            if ((string)request["command"] == "bundles")
            {
                string currency = (string)request["currency"] ?? "USD";
                var values = request["values"]?.Select(v => (long)v).ToArray() ?? new[] { 199L, 499L };
                SendGameLogic(peer, "vip_bundles", values.Select(v => new { currency, value = v, vip_points = VipPointsOf(currency, v), prizes = Array.Empty<object>() }));
                return;
            }
            if ((string)request["action"] == "config")
            {
                SendGameLogic(peer, "vip_program_config", VipRequired.Select((r, level) => new
                {
                    grind_case_factor = 1f + level * 0.1f, happy_hours_percent = 100 + 10 * level, happy_hours_percent_mobile = 100 + 10 * level, mission_prize_factor = 1f + level * 0.1f,
                    points_required = (long)r, prizes = new[] { new { type = "gc", value = VipPrize(level) } },
                    jackpot_arena = level == 0 ? Array.Empty<object>() : new object[] { new { arena = level < 3 ? "bronze" : "silver", reset_frequency = 7 } },
                    progressive_bonus_factor = 1f + level * 0.1f
                }));
                return;
            }
            if ((string)request["action"] == "claim")
                lock (a)
                {
                    int reached = VipLevel(a);
                    long prize = Enumerable.Range(a.VipLevelPaid + 1, Math.Max(0, reached - a.VipLevelPaid)).Sum(VipPrize);
                    a.VipLevelPaid = Math.Max(a.VipLevelPaid, reached);
                    State.Move(a, prize);
                }
            SendVip(peer, a);
        }

        // A point a hand, and the VIP points of missions and packs; the prizes of the levels reached stay until claimed.
        private static readonly int[] VipRequired = { 0, 3, 30, 300 };

        private static long VipPrize(int level) => 1000L * level;

        public static int VipLevel(Account a) => VipRequired.Count(r => a.HandsPlayed + a.VipPoints >= r) - 1;

        private void SendVip(Peer peer, Account a)
        {
            int points = a.HandsPlayed + a.VipPoints, current = VipLevel(a);
            SendGameLogic(peer, "vip_program", new
            {
                current_level = current, points, points_required = VipRequired[Math.Min(current + 1, VipRequired.Length - 1)], points_total = points,
                prizes = Enumerable.Range(a.VipLevelPaid + 1, Math.Max(0, current - a.VipLevelPaid)).Select(level => new { type = "gc", value = VipPrize(level) })
            });
        }

        // A claim pays the mission's prize and VIP points; a claimed or aborted mission's slot waits an hour for
        // the next mission, and an abort blocks the next one for as long.
        private void Missions(Peer peer, Account a, string request = "info", int slot = -1)
        {
            int[] targets = { 3, 3, 1 };
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            object status;
            lock (a)
            {
                for (int i = 0; i < MissionIds.Length; i++)
                    if (!a.Missions.TryGetValue(i, out MissionSlot m) || now >= m.Deadline)
                        a.Missions[i] = new MissionSlot { Played = a.HandsPlayed, Won = a.HandsWon, Deadline = now + 86400 };
                int Counter(int i) => Math.Min(i == 0 ? a.HandsPlayed - a.Missions[i].Played : a.HandsWon - a.Missions[i].Won, targets[i]);
                if (a.Missions.TryGetValue(slot, out MissionSlot asked) && !asked.Waiting
                    && (request == "claim" && Counter(slot) >= targets[slot] || request == "abort" && now > a.MissionAbortBlock))
                {
                    if (request == "claim")
                    {
                        a.VipPoints += 5;
                        State.Move(a, 1000 * (slot + 1));
                        SendVip(peer, a);
                    }
                    else
                        a.MissionAbortBlock = now + 3600;
                    asked.Waiting = true;
                    asked.Deadline = now + 3600;
                }
                status = new
                {
                    abort_block_timestamp = a.MissionAbortBlock,
                    missions = MissionIds.Select((id, i) => a.Missions[i].Waiting
                        ? new { id, slot = i, type = id, group = "waiting", counter = 0, target = targets[i], deadline_timestamp = a.Missions[i].Deadline, prize_type = "gc", prize_value = 0, vip_points = 0 }
                        : new { id, slot = i, type = id, group = "daily", counter = Counter(i), target = targets[i], deadline_timestamp = a.Missions[i].Deadline, prize_type = "gc", prize_value = 1000 * (i + 1), vip_points = 5 })
                };
            }
            SendGameLogic(peer, "missions_status", status);
        }

        // A pack's VIP points: one a thousand chips, one a ten gold.
        public static int VipPointsOf(string currency, long value) => (int)(currency == "gc" ? value / 1000 : value / 10);

        // After a hand or a purchase: the missions' counters and the VIP points moved.
        public void SendStatus(Account account)
        {
            if (_online.TryGetValue(account.Id, out Session session))
            {
                Missions(session.Peer, account);
                SendVip(session.Peer, account);
            }
        }

        private void QuickStart(Session session, int stakeId, int gameType, long buyIn)
        {
            Account a = session.Account;
            var stakes = Stakes.FirstOrDefault(s => s.id == stakeId);
            if (stakes.id == 0)
                stakes = Stakes.LastOrDefault(s => s.lb * 40 <= a.Money);
            if (stakes.id == 0 || a.Money < stakes.lb * 20)
            {
                session.Peer.Send(MessageType.IGM_MESSAGE_DIALOG, w => { w.Write(2); w.WriteUTFString("Not enough chips for this table"); w.Write(0); });
                return;
            }
            CashTable table = Server.Tables.Create(stakes.sb, stakes.lb);
            var reservation = new SeatReservation { TableConfig = table.Config, RoomID = HttpHost.CashRoom, Address = 0x0100007F };
            reservation.Ports.Add((ushort)Server.Settings.TablePort);
            session.Peer.Send(MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(reservation));
        }
    }
}

// Stand-in for the company's tournament server: sit-and-gos, the Jackpot Arena's rounds and the
// scheduled event, each in its tournament room.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Messages;

namespace PokerServer
{
    // What a tournament is made from; one of each template is open for sign-up at a time, and a new one
    // opens when it starts: the plain sit-and-go, the Jackpot Arena's preliminary and jackpot rounds, and
    // the scheduled event (SERVER_EVENT_START_MS after the server starts, rebuys in its first levels).
    public class TournamentTemplate
    {
        public int Id;
        public string Name;
        public string Description;
        public TournamentModeType Mode = TournamentModeType.SITANDGO;
        public long EntryFee = 1000;
        public int Size;             // seats; 0: SERVER_SNG_PLAYERS
        public int ArenaRound = -1;  // 0 the preliminary round, 1 the jackpot round
        public long[] Prizes;        // an arena round's: the preliminary's prize, the jackpot round's wheel
        public long RebuyFee;
        public int RebuyLevels;      // rebuys while the blinds level is under this
    }

    // One tournament: entry from the account on registration (game chips, an arena ticket or the free
    // entry; returned on leaving before the start); at the start bots fill the empty seats of its one
    // table; hands until one player is left. A busted player gets TOURNAMENT_RESULTS (the places so far);
    // the winner gets them with the prize: the pot, the preliminary round's chips and ticket, or the
    // jackpot the wheel drew at the jackpot round's start.
    public class Tournament
    {
        public const long StartStack = 1500;
        public const int Levels = 8;
        public const int HandsPerLevel = 5;
        public readonly int Id;
        public readonly TournamentTemplate Template;
        public readonly int Room;
        public readonly List<Account> Entrants = new List<Account>();
        public readonly Dictionary<Account, string> Paid = new Dictionary<Account, string>(); // gc, ticket or free
        public TournamentStatusType Status = TournamentStatusType.SIGNUP;
        public CashTable Table;
        public int Level;
        public long Start;
        private readonly GameServer _server;
        private readonly List<(int place, Seat seat)> _places = new List<(int, Seat)>();
        private readonly Dictionary<Seat, long> _rebuyUntil = new Dictionary<Seat, long>();
        private readonly long _created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private long _jackpot;
        private int _rebuys;

        public Tournament(GameServer server, int id, TournamentTemplate template, int room)
        {
            _server = server;
            Id = id;
            Template = template;
            Room = room;
        }

        public long EntryFee => Template.EntryFee;

        public int Size => Template.Size > 0 ? Template.Size : _server.Settings.SitAndGoSize;

        public bool Started => Status == TournamentStatusType.AFTER_SIGNUP || Status == TournamentStatusType.ROUND;

        private long Pot => Template.Prizes == null ? EntryFee * Size + Template.RebuyFee * _rebuys : _jackpot > 0 ? _jackpot : Template.Prizes.Max();

        public TournamentConfig Config()
        {
            long start = Start > 0 ? Start : _created;
            var config = new TournamentConfig
            {
                TournamentID = Id, TemplateID = Template.Id, Mode = Template.Mode, Status = Status, Name = Template.Name + " " + Id,
                Description = Template.Description, GameChipsGame = true, Currency = "GC", EntryFee = (ulong)EntryFee, RebuyFee = (ulong)Template.RebuyFee,
                PotTotal = (ulong)Pot, OpenTime = (ulong)_created, GameSignupStart = _created, GameSignupEnd = start + 86400,
                TournamentStart = start, TournamentEnd = start + 86400, RoundCount = 1, PlayersSigned = Entrants.Count,
                PlayersPlaying = Started ? Entrants.Count - _places.Count : 0, PlayersMin = 2, PlayersMax = Size,
                Flags = new BitArray32(), Affiliates = Array.Empty<int>(),
                Rooms = new[] { new RoomInfoShort { RoomNumber = Room, Addr = 0x0100007F, Ports = new[] { (ushort)_server.Settings.TournamentPort }, Country = "", Flags = new BitArray32() } }
            };
            // join and leave are offered while the sign-up is open
            config.Flags[(int)TournamentFlagType.CAN_JOIN_TOURNAMENT_BUTTON] = Status == TournamentStatusType.SIGNUP;
            config.Flags[(int)TournamentFlagType.CAN_LEAVE_TOURNAMENT_BUTTON] = Status == TournamentStatusType.SIGNUP;
            config.Flags[(int)TournamentFlagType.JACKPOT_ARENA] = Template.ArenaRound >= 0;
            return config;
        }

        public TournamentPlayer Player(Account account)
        {
            int place = _places.FirstOrDefault(p => p.seat.Account == account).place;
            return new TournamentPlayer
            {
                PlayerInfoMini = new PlayerInfoMini { ID = account.Id, Nick = account.Login }, Flag = "",
                Status = place > 0 ? TournamentPlayerStatus.BUSTED : Started ? TournamentPlayerStatus.PLAYING : TournamentPlayerStatus.ACCEPTED,
                TableNumber = Table?.Config.Server.TableNumber ?? 0, PlaceFinished = place, Stack = Started && place == 0 ? (ulong)StartStack : 0
            };
        }

        // The prize of a place: the winner's alone.
        public (TournamentPrizeType type, long value)[] Prize(int place) =>
            place != 1 ? new[] { (TournamentPrizeType.ETP_NONE, 0L), (TournamentPrizeType.ETP_NONE, 0L) }
            : Template.ArenaRound == 0 ? new[] { (TournamentPrizeType.ETP_GAME_CHIPS, Pot), (TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA, 1L) }
            : new[] { (TournamentPrizeType.ETP_GAME_CHIPS, Pot), (TournamentPrizeType.ETP_NONE, 0L) };

        // The table's first hand: the round starts.
        public bool Begin()
        {
            if (Status != TournamentStatusType.AFTER_SIGNUP) return false;
            Status = TournamentStatusType.ROUND;
            _server.Tournaments.Changed(this);
            return true;
        }

        // The start: the players take their seats (the jackpot round's wheel draws the jackpot).
        public void TakeSeats()
        {
            Status = TournamentStatusType.AFTER_SIGNUP;
            if (Template.ArenaRound == 1)
                _jackpot = Template.Prizes[_server.State.Next(Template.Prizes.Length)];
        }

        // A busted player may rebuy (for the fee, the starting stack; twice both) while the level is under the
        // template's rebuy levels; the offer stands 15 s.
        public bool OfferRebuy(Seat seat)
        {
            if (seat.Account == null || Level >= Template.RebuyLevels || seat.Account.Money < Template.RebuyFee) return false;
            _rebuyUntil[seat] = Environment.TickCount64 + 15000;
            return true;
        }

        public bool Rebuying(Seat seat) => _rebuyUntil.TryGetValue(seat, out long until) && Environment.TickCount64 < until;

        public bool Rebuy(Seat seat, UserCommandType command)
        {
            if (!Rebuying(seat)) return false;
            int times = command == UserCommandType.EUCMD_TOURNAMENT_REBUY ? 1 : command == UserCommandType.EUCMD_TOURNAMENT_REBUY_DOUBLE ? 2 : 0;
            _rebuyUntil.Remove(seat);
            if (times == 0 || seat.Account.Money < Template.RebuyFee * times) return true;
            _server.State.Move(seat.Account, -Template.RebuyFee * times);
            _rebuys += times;
            seat.Stack += StartStack * times;
            _server.Tournaments.Changed(this);
            return true;
        }

        public void Out(Seat seat, int place)
        {
            _places.Add((place, seat));
            SendResults(seat);
            if (seat.Account != null)
                _server.Tournaments.Update(this, seat.Account);
        }

        public void Finish(Seat winner)
        {
            _places.Add((1, winner));
            if (winner.Account != null)
            {
                _server.State.Move(winner.Account, Pot);
                if (Template.ArenaRound == 0)
                    _server.Tournaments.AddTicket(winner.Account, "bronze", 1);
            }
            Status = TournamentStatusType.CLOSE;
            SendResults(winner);
            if (Template.ArenaRound >= 0)
                foreach (Account a in Entrants.Where(a => a != null))
                    _server.Lobby.ArenaPlayed(a, Template.ArenaRound);
            _server.Tournaments.Closed(this);
        }

        private void SendResults(Seat seat)
        {
            if (seat.Session == null) return;
            var results = _places.OrderBy(p => p.place).ToList();
            seat.Session.Peer.Send(MessageType.IGM_TOURNAMENT_RESULTS, w =>
            {
                w.Write(results.Count);
                foreach (var (place, s) in results)
                {
                    w.Write(place);
                    w.Write(0);
                    foreach (var (type, value) in Prize(place))
                    {
                        w.Write((int)type);
                        w.Write((int)value);
                    }
                    new PlayerInfoMini { ID = s.Id, Nick = s.Nick }.Serialize(w);
                }
            });
        }

        // A blinds level: 10/20 doubling every HandsPerLevel hands, the template's rebuy levels first.
        public static (BlindsLevelType type, long sb, long lb) Blinds(TournamentTemplate template, int level) =>
            (level < template.RebuyLevels ? BlindsLevelType.REBUYS : BlindsLevelType.NORMAL, 10L << level, 20L << level);

        // TOURNAMENT_POKER_CONFIG (in the order of TournamentPokerConfig.Deserialize): the prize list, the
        // blinds levels (doubling every five hands; the rebuy levels first), the clock and the stacks.
        public void WritePokerConfig(BinaryWriter w)
        {
            w.Write(Id);
            w.Write(1);
            w.Write(_rebuys);
            w.Write(0);
            w.Write(0);
            w.Write(0);
            w.Write(1);
            w.Write(1);
            w.Write(1);
            var prize = Prize(1).Where(p => p.type != TournamentPrizeType.ETP_NONE).ToList();
            w.Write(prize.Count);
            foreach (var (type, value) in prize)
            {
                w.Write((int)type);
                w.Write(value);
            }
            w.Write(1);
            w.Write(Levels);
            for (int n = 0; n < Levels; n++)
            {
                var (type, sb, lb) = Blinds(Template, n);
                w.Write((int)type);
                w.Write(n + 1);
                w.WriteUTFString("Level " + (n + 1));
                w.Write(sb);
                w.Write(lb);
                w.Write(0L);
                w.Write(0);
                w.Write(0UL);
            }
            w.Write(0);
            w.Write(1);
            w.Write(Started ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (Start > 0 ? Start : _created) : 0L);
            w.Write(Level);
            w.Write(0L);
            w.Write(0);
            w.Write(0);
            w.Write(1);
            w.WriteUTFString("No limit hold'em");
            w.Write(CashTable.Seats);
            w.Write(TableConfig.EBETTING_NL);
            w.Write((int)StartStack);
            w.Write(0);
            w.Write(0);
            w.Write(20);
        }
    }

    // The tournament rooms (SERVER_TOURNAMENT_PORT; each tournament has its own room number, from a pool
    // that rooms.php lists) and the bookkeeping the lobby uses: TOURNAMENTS and TOURNAMENTS_SIGNED after
    // registration, TOURNAMENT_SERVER on every change, TOURNAMENT_POKER_CONFIG on request. A room
    // connection gets TOURNAMENT_PLAYERS (the hero's entry), then TOURNAMENT_PLAYER_SERVER as the hero's
    // state moves, with SEAT_RESERVATION_ASK when its table is ready; USER_COMMAND(WATCH_TABLE) there
    // answers SEAT_RESERVATION_ASK again.
    public class Tournaments : Room
    {
        public const int Rooms = 16;
        public readonly TournamentTemplate[] Templates;
        private readonly ConcurrentDictionary<int, Tournament> _open = new ConcurrentDictionary<int, Tournament>();
        private readonly ConcurrentDictionary<(int account, int room), Session> _roomSessions = new ConcurrentDictionary<(int, int), Session>();
        private int _nextId = 100;

        public Tournaments(GameServer server) : base(server)
        {
            Templates = new[]
            {
                new TournamentTemplate { Id = 1, Name = "Sit & Go", Description = "Winner takes all" },
                new TournamentTemplate { Id = 2, Name = "Bronze Arena preliminary", Description = "The winner plays the jackpot round", ArenaRound = 0, Prizes = new[] { 3000L } },
                new TournamentTemplate { Id = 3, Name = "Bronze Arena jackpot", Description = "The wheel draws the jackpot", Size = 3, ArenaRound = 1, Prizes = new[] { 2000L, 3000L, 6000L, 20000L } },
                new TournamentTemplate { Id = 4, Name = "Daily event", Description = "Rebuys in the first two levels", Mode = TournamentModeType.EVENT, Size = CashTable.Seats, RebuyFee = 1000, RebuyLevels = 2 }
            };
        }

        public void Start()
        {
            foreach (TournamentTemplate template in Templates)
                Open(template);
            Start(Server.Settings.TournamentPort);
        }

        private void Open(TournamentTemplate template)
        {
            Tournament t;
            lock (_open)
            {
                int room = Enumerable.Range(HttpHost.TournamentRoom, Rooms).FirstOrDefault(r => _open.Values.All(o => o.Room != r));
                t = new Tournament(Server, System.Threading.Interlocked.Increment(ref _nextId), template, room > 0 ? room : HttpHost.TournamentRoom);
                _open[t.Id] = t;
            }
            if (template.Mode == TournamentModeType.EVENT)
                Schedule(t);
            Server.Lobby.Broadcast(MessageType.IGM_TOURNAMENTS, w => WriteList(w, new[] { t }));
        }

        // The event starts SERVER_EVENT_START_MS from now; with no one signed up then, as long again later.
        private void Schedule(Tournament t)
        {
            t.Start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Server.Settings.EventStartMs / 1000;
            Task.Delay(Server.Settings.EventStartMs).ContinueWith(_ => StartTournament(t));
        }

        private static void WriteList(BinaryWriter w, IList<Tournament> list)
        {
            w.Write(list.Count);
            foreach (Tournament t in list)
                w.WriteTournament(t.Config());
        }

        public void SendList(Peer peer, Account account)
        {
            var list = _open.Values.ToList();
            peer.Send(MessageType.IGM_TOURNAMENTS, w => WriteList(w, list));
            var signed = list.Where(t => t.Entrants.Contains(account)).Select(t => t.Id).ToList();
            peer.Send(MessageType.IGM_TOURNAMENTS_SIGNED, w => { w.Write(signed.Count); signed.ForEach(w.Write); });
            VipTicket(account);
            SendTokens(account);
        }

        // USER_COMMAND 4 (tournament id), 57 (template id) and 59 (template id, the jackpot round's free entry).
        // The jackpot round takes an arena ticket when the player has one, else the entry fee.
        public void Register(Session session, int data, int command)
        {
            Tournament t = command == 4 ? _open.GetValueOrDefault(data) : _open.Values.FirstOrDefault(o => o.Template.Id == data && o.Status == TournamentStatusType.SIGNUP);
            Account a = session.Account;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string paid;
            lock (this)
            {
                paid = t == null ? null : command == 59 ? (t.Template.ArenaRound == 1 && a.FreeEntryAt <= now ? "free" : null)
                    : t.Template.ArenaRound == 1 && a.Tickets.GetValueOrDefault("bronze") > 0 ? "ticket" : a.Money >= t.EntryFee ? "gc" : null;
                if (t == null || t.Status != TournamentStatusType.SIGNUP || t.Entrants.Contains(a) || paid == null)
                {
                    session.Peer.Send(MessageType.IGM_MESSAGE_DIALOG, w => { w.Write(0); w.WriteUTFString("Registration refused"); w.Write(a.Money < (t?.EntryFee ?? 0) ? -1 : 0); });
                    return;
                }
                Pay(a, paid, t.EntryFee, -1);
                t.Entrants.Add(a);
                t.Paid[a] = paid;
            }
            Changed(t);
            SendList(session.Peer, a);
            if (paid == "free")
                SendArenaBonus(session.Peer, a);
            if (t.Template.Mode == TournamentModeType.EVENT)
                return;
            if (t.Entrants.Count >= t.Size)
                StartTournament(t);
            else if (t.Entrants.Count == 1)
                Task.Delay(Server.Settings.SitAndGoStartMs).ContinueWith(_ => StartTournament(t));
        }

        // The entry taken (sign -1) or given back (sign 1).
        private void Pay(Account a, string paid, long fee, int sign)
        {
            if (paid == "gc")
                State.Move(a, sign * fee);
            else if (paid == "ticket")
                AddTicket(a, "bronze", sign);
            else
                a.FreeEntryAt = sign < 0 ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Server.Settings.FreeEntrySeconds : 0;
        }

        public void Unregister(Session session, int id)
        {
            Tournament t = _open.GetValueOrDefault(id);
            lock (this)
            {
                if (t == null || t.Status != TournamentStatusType.SIGNUP || !t.Entrants.Remove(session.Account))
                    return;
                Pay(session.Account, t.Paid[session.Account], t.EntryFee, 1);
            }
            Changed(t);
            SendList(session.Peer, session.Account);
        }

        private void StartTournament(Tournament t)
        {
            lock (this)
            {
                if (t.Status != TournamentStatusType.SIGNUP) return;
                if (t.Entrants.Count == 0)
                {
                    if (t.Template.Mode == TournamentModeType.EVENT)
                    {
                        Schedule(t);
                        Changed(t);
                    }
                    return;
                }
                t.TakeSeats();
                while (t.Entrants.Count < t.Size) t.Entrants.Add(null);
                t.Table = Server.Tables.Create(t);
            }
            foreach (Account a in t.Entrants)
                Update(t, a);
            Changed(t);
            Open(t.Template);
        }

        // TOURNAMENT_PLAYER_SERVER to the player's room connection, with the seat reservation when the table is
        // ready; without a room connection, the lobby sends the reservation.
        public void Update(Tournament t, Account a)
        {
            if (a == null) return;
            TournamentPlayer p = t.Player(a);
            bool seat = t.Started && p.PlaceFinished == 0;
            if (_roomSessions.TryGetValue((a.Id, t.Room), out Session room))
            {
                room.Peer.Send(MessageType.IGM_TOURNAMENT_PLAYER_SERVER, w => { w.Write(a.Id); w.WriteTournamentPlayerServer(p); });
                if (seat)
                    room.Peer.Send(MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(Reservation(t)));
            }
            else if (seat)
                Server.Lobby.SendTo(a, MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(Reservation(t)));
        }

        private SeatReservation Reservation(Tournament t)
        {
            var reservation = new SeatReservation { TableConfig = t.Table.Config, RoomID = t.Room, Address = 0x0100007F };
            reservation.Ports.Add((ushort)Server.Settings.TablePort);
            return reservation;
        }

        public void Changed(Tournament t)
        {
            TournamentConfig c = t.Config();
            Server.Lobby.Broadcast(MessageType.IGM_TOURNAMENT_SERVER, w =>
            {
                w.Write(t.Id);
                w.Write((int)c.Status);
                w.Write(c.PotTotal);
                w.Write(c.TournamentStart);
                w.Write(c.TournamentEnd);
                w.Write((long)c.RoundStart);
                w.Write((long)c.CloseTime);
                w.Write(c.RoundCompleted);
                w.Write(c.RoundCount);
                w.Write(c.PlayersSigned);
                w.Write(c.PlayersPlaying);
                w.Write(c.Flags);
            });
        }

        public void Closed(Tournament t)
        {
            Changed(t);
            _open.TryRemove(t.Id, out _);
            Server.Lobby.Broadcast(MessageType.IGM_TOURNAMENT_REMOVE, w => w.Write(t.Id));
        }

        // USER_COMMAND 60: the tournament's details.
        public void SendPokerConfig(Peer peer, int id)
        {
            if (_open.TryGetValue(id, out Tournament t))
                peer.Send(MessageType.IGM_TOURNAMENT_POKER_CONFIG, t.WritePokerConfig);
        }

        // USER_COMMAND 58: the bronze arena's two rounds and its free entry.
        public void SendArenaInfo(Peer peer, Account a)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var rounds = Templates.Where(x => x.ArenaRound >= 0).OrderBy(x => x.ArenaRound)
                .Select(x => new { buyin_type = "gc", buyin_value = x.EntryFee, prizes = x.Prizes, template_id = x.Id });
            SendGameLogic(peer, "jackpot_arena_info", new[] { new { arena = "bronze", is_active = true, start_timestamp = now - 3600, end_timestamp = now + 86400, rounds } });
            SendArenaBonus(peer, a);
        }

        // get_planned_tournaments: each template as TournamentTemplateConfig reads it, with the blinds and
        // the prize its tournaments play (a tournament without entrants: the pot of a full table).
        public void SendTemplates(Peer peer)
        {
            foreach (TournamentTemplate template in Templates)
            {
                var prize = new Tournament(Server, 0, template, 0).Prize(1).Where(p => p.type != TournamentPrizeType.ETP_NONE);
                SendGameLogic(peer, "tournament_template", new
                {
                    template_id = template.Id, buyin_type = "gc", currency = "GC", entry_fee = template.EntryFee, maintenance_fee = 0L,
                    guaranteed_prize_pool = 0L, stack_start = Tournament.StartStack,
                    blinds_structure = Enumerable.Range(0, Tournament.Levels).Select(n => Tournament.Blinds(template, n))
                        .Select(b => new { b.sb, b.lb, ante = 0, duration = Tournament.HandsPerLevel, type = b.type.ToString() }),
                    payout_places = new[] { new { min_place = 1, max_place = 1, prizes = prize.Select(p => new { type = p.type.ToString(), value = p.value }) } }
                });
            }
        }

        // The free entry is ready SERVER_ARENA_FREE_ENTRY_S after the first login, and as long after each use.
        private void SendArenaBonus(Peer peer, Account a)
        {
            if (a.FreeEntryAt == 0)
                a.FreeEntryAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Server.Settings.FreeEntrySeconds;
            SendGameLogic(peer, "jackpot_arena_bonus", new[] { new { arena = "bronze", bonus_ready_timestamp = a.FreeEntryAt } });
        }

        public void AddTicket(Account a, string arena, int count)
        {
            lock (a)
                a.Tickets[arena] = a.Tickets.GetValueOrDefault(arena) + count;
            SendTokens(a);
        }

        // The free arena ticket of the player's VIP level, as the VIP config names it (bronze from level 1,
        // silver from level 3), once every seven days.
        private void VipTicket(Account a)
        {
            int level = Lobby.VipLevel(a);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (level == 0 || now < a.VipTicketAt + 7 * 86400) return;
            a.VipTicketAt = now;
            AddTicket(a, level < 3 ? "bronze" : "silver", 1);
        }

        private void SendTokens(Account a)
        {
            var tickets = a.Tickets.ToList();
            Server.Lobby.SendTo(a, MessageType.IGM_GAME_TOKENS, w =>
            {
                w.Write(tickets.Count);
                foreach (var (arena, count) in tickets)
                {
                    w.WriteUTFString("poker_ticket_" + arena + "_arena");
                    w.Write(count);
                }
            });
        }

        protected override bool Accept(Session session, TableConfig table)
        {
            int room = (int)session.Config.AccessRoomNumber;
            SendSession(session, room);
            _roomSessions[(session.Account.Id, room)] = session;
            Tournament t = _open.Values.FirstOrDefault(o => o.Room == room && o.Entrants.Contains(session.Account));
            var players = t == null ? new List<TournamentPlayer>() : new List<TournamentPlayer> { t.Player(session.Account) };
            session.Peer.Send(MessageType.IGM_TOURNAMENT_PLAYERS, w => { w.Write(players.Count); players.ForEach(p => w.WriteTournamentPlayer(p)); });
            session.Peer.Send(MessageType.IGM_REGISTRATION_END);
            if (t != null && t.Started)
                Update(t, session.Account);
            return true;
        }

        protected override void Handle(Session session, MessageType type, BinaryReader body)
        {
            if (type != MessageType.IGM_USER_COMMAND || body.ReadInt32() != (int)UserCommandType.EUCMD_WATCH_TABLE)
                return;
            int table = body.ReadInt32();
            Tournament t = _open.Values.FirstOrDefault(o => o.Table?.Config.Server.TableNumber == table && o.Entrants.Contains(session.Account));
            if (t != null)
                session.Peer.Send(MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(Reservation(t)));
        }

        protected override void Closed(Session session)
        {
            _roomSessions.TryRemove(new KeyValuePair<(int, int), Session>((session.Account.Id, (int)session.Config.AccessRoomNumber), session));
        }
    }
}

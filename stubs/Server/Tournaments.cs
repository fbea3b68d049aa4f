using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Messages;

namespace PokerServer
{
    // One sit-and-go: entry fee from the account on registration (refunded on leaving before the
    // start); when its seats are full of humans, or SERVER_SNG_START_MS after the first registration,
    // bots fill the rest and it starts on one table; hands until one player is left; the winner
    // takes the pot. Each player gets TOURNAMENT_RESULTS (the places so far, its own included).
    public class Tournament
    {
        public const int TemplateId = 1;
        public const long StartStack = 1500;
        public readonly int Id;
        public readonly long EntryFee = 1000;
        public readonly List<Account> Entrants = new List<Account>();
        public TournamentStatusType Status = TournamentStatusType.SIGNUP;
        public CashTable Table;
        private readonly GameServer _server;
        private readonly List<(int place, Seat seat)> _places = new List<(int, Seat)>();
        private readonly long _created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public Tournament(GameServer server, int id)
        {
            _server = server;
            Id = id;
        }

        private int Size => _server.Settings.SitAndGoSize;

        public TournamentConfig Config()
        {
            var config = new TournamentConfig
            {
                TournamentID = Id, TemplateID = TemplateId, Mode = TournamentModeType.SITANDGO, Status = Status, Name = "Sit & Go " + Id,
                Description = Size + " players, winner takes all", GameChipsGame = true, Currency = "GC", EntryFee = (ulong)EntryFee,
                PotTotal = (ulong)(EntryFee * Entrants.Count), OpenTime = (ulong)_created, GameSignupStart = _created, GameSignupEnd = _created + 86400,
                TournamentStart = _created, TournamentEnd = _created + 86400, RoundCount = 1, PlayersSigned = Entrants.Count,
                PlayersPlaying = Status == TournamentStatusType.ROUND ? Entrants.Count - _places.Count : 0, PlayersMin = 2, PlayersMax = Size,
                Flags = new BitArray32(), Affiliates = Array.Empty<int>(),
                Rooms = new[] { new RoomInfoShort { RoomNumber = HttpHost.TournamentRoom, Addr = 0x0100007F, Ports = new[] { (ushort)_server.Settings.TournamentPort }, Country = "", Flags = new BitArray32() } }
            };
            // join and leave are offered while the sign-up is open
            config.Flags[(int)TournamentFlagType.CAN_JOIN_TOURNAMENT_BUTTON] = Status == TournamentStatusType.SIGNUP;
            config.Flags[(int)TournamentFlagType.CAN_LEAVE_TOURNAMENT_BUTTON] = Status == TournamentStatusType.SIGNUP;
            return config;
        }

        public TournamentPlayer Player(Account account)
        {
            int place = _places.FirstOrDefault(p => p.seat.Account == account).place;
            return new TournamentPlayer
            {
                PlayerInfoMini = new PlayerInfoMini { ID = account.Id, Nick = account.Login }, Flag = "",
                Status = place > 0 ? TournamentPlayerStatus.BUSTED : Status == TournamentStatusType.ROUND ? TournamentPlayerStatus.PLAYING : TournamentPlayerStatus.ACCEPTED,
                TableNumber = Table?.Config.Server.TableNumber ?? 0, PlaceFinished = place, Stack = Status == TournamentStatusType.ROUND && place == 0 ? (ulong)StartStack : 0
            };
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
                _server.State.Move(winner.Account, EntryFee * Entrants.Count);
            Status = TournamentStatusType.CLOSE;
            foreach (Seat seat in _places.Select(p => p.seat).Where(s => s.Account != null))
                SendResults(seat);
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
                    w.Write((int)(place == 1 ? TournamentPrizeType.ETP_GAME_CHIPS : TournamentPrizeType.ETP_NONE));
                    w.Write(place == 1 ? (int)(EntryFee * Entrants.Count) : 0);
                    w.Write((int)TournamentPrizeType.ETP_NONE);
                    w.Write(0);
                    new PlayerInfoMini { ID = s.Id, Nick = s.Nick }.Serialize(w);
                }
            });
        }
    }

    // The tournament room (SERVER_TOURNAMENT_PORT) and the sit-and-go bookkeeping the lobby uses:
    // TOURNAMENTS and TOURNAMENTS_SIGNED after registration, TOURNAMENT_SERVER on every change; the
    // room gets TOURNAMENT_PLAYERS, then TOURNAMENT_PLAYER_SERVER when the hero's table is ready, and
    // USER_COMMAND(WATCH_TABLE) there answers SEAT_RESERVATION_ASK.
    public class Tournaments : Room
    {
        private readonly ConcurrentDictionary<int, Tournament> _open = new ConcurrentDictionary<int, Tournament>();
        private readonly ConcurrentDictionary<int, Session> _roomSessions = new ConcurrentDictionary<int, Session>();
        private int _nextId = 100;

        public Tournaments(GameServer server) : base(server)
        {
            Open();
        }

        public void Start() => Start(Server.Settings.TournamentPort);

        private void Open()
        {
            var t = new Tournament(Server, System.Threading.Interlocked.Increment(ref _nextId));
            _open[t.Id] = t;
            Server.Lobby.Broadcast(MessageType.IGM_TOURNAMENTS, w => WriteList(w, new[] { t }));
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
        }

        public void Register(Session session, int id, bool byTemplate)
        {
            Tournament t = byTemplate ? _open.Values.FirstOrDefault(o => o.Status == TournamentStatusType.SIGNUP) : _open.GetValueOrDefault(id);
            Account a = session.Account;
            lock (this)
            {
                if (t == null || t.Status != TournamentStatusType.SIGNUP || t.Entrants.Contains(a) || a.Money < t.EntryFee)
                {
                    session.Peer.Send(MessageType.IGM_MESSAGE_DIALOG, w => { w.Write(0); w.WriteUTFString("Registration refused"); w.Write(a.Money < (t?.EntryFee ?? 0) ? -1 : 0); });
                    return;
                }
                Server.State.Move(a, -t.EntryFee);
                t.Entrants.Add(a);
            }
            Changed(t);
            SendList(session.Peer, a);
            if (t.Entrants.Count >= Server.Settings.SitAndGoSize)
                StartTournament(t);
            else if (t.Entrants.Count == 1)
                Task.Delay(Server.Settings.SitAndGoStartMs).ContinueWith(_ => StartTournament(t));
        }

        public void Unregister(Session session, int id)
        {
            Tournament t = _open.GetValueOrDefault(id);
            lock (this)
            {
                if (t == null || t.Status != TournamentStatusType.SIGNUP || !t.Entrants.Remove(session.Account))
                    return;
                Server.State.Move(session.Account, t.EntryFee);
            }
            Changed(t);
            SendList(session.Peer, session.Account);
        }

        private void StartTournament(Tournament t)
        {
            lock (this)
            {
                if (t.Status != TournamentStatusType.SIGNUP || t.Entrants.Count == 0) return;
                t.Status = TournamentStatusType.ROUND;
                while (t.Entrants.Count < Server.Settings.SitAndGoSize) t.Entrants.Add(null);
                t.Table = Server.Tables.Create(t);
            }
            foreach (Account a in t.Entrants)
                Update(t, a);
            Changed(t);
            Open();
        }

        // TOURNAMENT_PLAYER_SERVER to the player's room connection, or SEAT_RESERVATION_ASK on the lobby without one.
        public void Update(Tournament t, Account a)
        {
            if (a == null) return;
            if (_roomSessions.TryGetValue(a.Id, out Session room))
            {
                TournamentPlayer p = t.Player(a);
                room.Peer.Send(MessageType.IGM_TOURNAMENT_PLAYER_SERVER, w => { w.Write(a.Id); w.WriteTournamentPlayerServer(p); });
            }
            else if (t.Status == TournamentStatusType.ROUND && t.Player(a).PlaceFinished == 0)
                Server.Lobby.SendTo(a, MessageType.IGM_SEAT_RESERVATION_ASK, w => w.WriteSeatReservation(Reservation(t)));
        }

        private SeatReservation Reservation(Tournament t)
        {
            var reservation = new SeatReservation { TableConfig = t.Table.Config, RoomID = HttpHost.TournamentRoom, Address = 0x0100007F };
            reservation.Ports.Add((ushort)Server.Settings.TablePort);
            return reservation;
        }

        private void Changed(Tournament t)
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

        protected override bool Accept(Session session, TableConfig table)
        {
            SendSession(session, HttpHost.TournamentRoom);
            _roomSessions[session.Account.Id] = session;
            var mine = _open.Values.Where(t => t.Entrants.Contains(session.Account)).ToList();
            var players = mine.SelectMany(t => t.Entrants.Where(a => a != null).Select(a => t.Player(a))).ToList();
            session.Peer.Send(MessageType.IGM_TOURNAMENT_PLAYERS, w => { w.Write(players.Count); players.ForEach(p => w.WriteTournamentPlayer(p)); });
            session.Peer.Send(MessageType.IGM_REGISTRATION_END);
            foreach (Tournament t in mine.Where(t => t.Status == TournamentStatusType.ROUND))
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
            _roomSessions.TryRemove(new KeyValuePair<int, Session>(session.Account.Id, session));
        }
    }
}

// Stand-in for the company's cash table server: six-seat no-limit hold'em tables where the player
// meets the server's bots, the hands dealt and played out here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Messages;

namespace PokerServer
{
    public class Seat
    {
        public string Nick;
        public int Id;
        public long Stack;
        public Account Account;
        public Session Session;
        public bool SitOut;
        public bool StandUp;
        public bool LeaveNextHand;
        public long TopUp;
        public List<int> Cards = new List<int>();
        public bool InHand;
        public bool Folded;
        public bool Acted;
        public long Bet;
        public long Committed;
        public bool Bot => Account == null;
        public bool CanAct => InHand && !Folded && Stack > 0;
    }

    // A six-seat no-limit hold'em cash table: the hero against seated bots. Per hand: the hand-history
    // elements (<hand>, <setup>, <cards action=DEAL>, <actiongame>, <round>, <cards action=SHOW>, <win>,
    // </hand>) as POKER_HAND_HISTORY, MONEY_MOVE after every bet and to the winner, BOARD_DATA and
    // GAME_STATUS before every turn (the hero's with the actions allowed), showdown by CardUtilities.
    public class CashTable
    {
        public const int Seats = 6;
        private static readonly string[] BotNames = { "Anna_Bot", "Boris_Bot", "Carla_Bot", "Dmitri_Bot" };
        public readonly TableConfig Config;
        private readonly GameServer _server;
        private readonly Seat[] _seats = new Seat[Seats];
        private readonly List<Session> _watchers = new List<Session>();
        private readonly List<Session> _waiting = new List<Session>();
        private readonly HashSet<Session> _meters = new HashSet<Session>();
        private readonly Dictionary<Session, (bool allow, int low, int high)> _autoRebuy = new Dictionary<Session, (bool, int, int)>();
        private readonly object _lock = new object();
        private readonly List<int> _board = new List<int>();
        private readonly List<(PokerHandHistoryElement element, Account only)> _history = new List<(PokerHandHistoryElement, Account)>();
        private Task _loop;
        private int _button = -1;
        private int _step;
        private int _toAct = -1;
        private long _handId;
        private TaskCompletionSource<(PokerQueryType type, long money)> _answer;
        private int _hands;
        public readonly Tournament Tournament;
        // Bots' player IDs: positive (the client takes an ID > 0 as a seated player), above every account's.
        public const int BotIds = 1000000000;

        // A sit-and-go table: the entrants seated with the starting stack, blinds doubling every 5 hands.
        public CashTable(GameServer server, int id, Tournament tournament) : this(server, id, 10, 20, false)
        {
            Tournament = tournament;
            Config.MoneyStructureCurrency = "T";
            for (int i = 0; i < tournament.Entrants.Count; i++)
            {
                Account a = tournament.Entrants[i];
                _seats[i] = new Seat { Nick = a?.Login ?? BotNames[i % BotNames.Length], Id = a?.Id ?? BotIds + 10 * id + i, Stack = Tournament.StartStack, Account = a };
            }
            _loop = Task.Run(LoopAsync);
        }

        public CashTable(GameServer server, int id, long sb, long lb, bool bots = true)
        {
            _server = server;
            Config = new TableConfig
            {
                TableName = "Table " + id, PlayerStructurePlayers = Seats, MoneyStructureBetting = TableConfig.EBETTING_NL,
                MoneyStructureSb = sb, MoneyStructureLb = lb, MoneyStructureMinBuyin = lb * 20, MoneyStructureMaxBuyin = lb * 100,
                MoneyStructureCurrency = "GC", TimeTimePerMoveSec = 20
            };
            Config.Server.TableNumber = id;
            Config.Server.TableID = id;
            Config.Server.GID = "G" + id;
            Config.Server.Created = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Config.Server.Params[TableConfig.TCFG_SERVER_QUICK_START] = true;
            foreach (int s in bots ? new[] { 1, 3, 4 } : Array.Empty<int>())
                _seats[s] = new Seat { Nick = BotNames[(s + id) % BotNames.Length], Id = BotIds + 10 * id + s, Stack = lb * 100 };
        }

        private long Sb => Config.MoneyStructureSb;
        private long Lb => Config.MoneyStructureLb;

        public int SeatedCount
        {
            get { lock (_lock) return _seats.Count(s => s != null); }
        }

        private Seat HeroSeat(Session session) => _seats.FirstOrDefault(s => s != null && s.Session == session);

        public bool Seated(Session session)
        {
            lock (_lock) return HeroSeat(session) != null;
        }

        public Seat SeatOf(int playerId)
        {
            lock (_lock) return _seats.FirstOrDefault(s => s != null && s.Id == playerId);
        }

        // A cash seat kept, sitting out, for a player whose connection dropped.
        private Seat Kept(Account account) => Tournament == null ? _seats.FirstOrDefault(s => s != null && s.Account == account && s.Session == null) : null;

        public bool Keeps(Account account)
        {
            lock (_lock) return Kept(account) != null;
        }

        private int IndexOf(Seat seat) => Array.IndexOf(_seats, seat);

        // USER_COMMAND on a tournament table: a busted player's rebuy, double rebuy or none.
        public void Rebuy(Session session, UserCommandType command)
        {
            lock (_lock)
            {
                Seat seat = HeroSeat(session);
                if (seat != null && Tournament != null && Tournament.Rebuy(seat, command))
                    SendGame();
            }
        }

        public void Join(Session session)
        {
            lock (_lock)
            {
                _watchers.Add(session);
                Players();
                session.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_TABLE, Config));
                if (Tournament != null)
                {
                    session.Peer.Send(MessageType.IGM_TOURNAMENT, w => w.WriteTournament(Tournament.Config()));
                    session.Peer.Send(MessageType.IGM_TOURNAMENT_POKER_CONFIG, Tournament.WritePokerConfig);
                    Seat own = _seats.FirstOrDefault(s => s != null && s.Account == session.Account);
                    if (own != null) own.Session = session;
                }
                session.Peer.Send(MessageType.IGM_GAME, w => w.WriteGame(Game()));
                if (Tournament == null && !Rejoin(session))
                    AskBuyIn(session);
            }
        }

        // Back on a kept seat (still sitting out): the hand so far as FULL_HAND_HISTORY, its own cards included.
        private bool Rejoin(Session session)
        {
            Seat kept = Kept(session.Account);
            if (kept == null)
                return false;
            kept.Session = session;
            var history = new PokerHandHistory();
            history.Elements.AddRange(_history.Where(h => h.only == null || h.only == session.Account).Select(h => h.element));
            if (history.Elements.Count > 0)
                session.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_POKER_FULL_HAND_HISTORY, history));
            return true;
        }

        private void Release(Seat seat)
        {
            lock (_lock)
            {
                if (seat.Session != null || !_seats.Contains(seat))
                    return;
                seat.StandUp = true;
                if (!seat.InHand) RemoveSeat(seat);
                if (_watchers.Count == 0 && !HumansSeated) _server.Tables.Remove(this);
            }
        }

        private void Players()
        {
            Config.ServerDetails.Players = _seats.Select(s => new PlayerInfoMini { ID = s?.Id ?? 0, Nick = s?.Nick ?? "" }).Concat(Enumerable.Range(0, 10 - Seats).Select(_ => new PlayerInfoMini())).ToArray();
            Config.Server.PlayersID = _seats.Where(s => s != null).Select(s => s.Id).ToList();
            Config.Server.WaitingID = _waiting.Select(w => w.Account.Id).ToList();
        }

        // A seated player's top-up (ADD_MONEY): up to the maximum buy-in, the stack counted as money on the table.
        private void AskBuyIn(Session session, Seat seat = null)
        {
            long stack = seat?.Stack ?? 0;
            long max = Config.MoneyStructureMaxBuyin - stack;
            var ticket = new TicketBuyin
            {
                MinRequired = seat == null ? Config.MoneyStructureMinBuyin : Math.Min(max, Math.Max(Lb, Config.MoneyStructureMinBuyin - stack)),
                MaxAllowed = max, MoneyAvailable = session.Account.Money, MoneyOnTable = stack
            };
            session.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_BUYIN, ticket));
        }

        private void TopUp(Seat seat, long amount)
        {
            amount = Math.Min(amount, Config.MoneyStructureMaxBuyin - seat.Stack);
            if (amount > 0) seat.Stack -= _server.State.Move(seat.Account, -amount);
        }

        // A seat freed: the first player on the waiting list is offered the buy-in.
        private void SeatFreed()
        {
            if (_waiting.Count == 0) return;
            Session next = _waiting[0];
            _waiting.RemoveAt(0);
            TableServer();
            AskBuyIn(next);
        }

        private void TableServer()
        {
            Players();
            SendAll(MessageType.IGM_TABLE_SERVER, w => { Config.Server.Serialize(w); Config.ServerDetails.Serialize(w); });
        }

        public void BuyIn(Session session, long requested)
        {
            lock (_lock)
            {
                Seat own = HeroSeat(session);
                if (own != null && requested > 0)
                {
                    if (own.InHand) own.TopUp += requested;
                    else TopUp(own, requested);
                    SendAll(MessageType.IGM_GAME_STATUS, w => w.WriteStatus(Status()));
                }
                if (requested < 0 || own != null)
                    return;
                long amount = Math.Max(Config.MoneyStructureMinBuyin, Math.Min(requested, Math.Min(Config.MoneyStructureMaxBuyin, session.Account.Money)));
                int free = Array.FindIndex(_seats, s => s == null);
                if (free < 0 || session.Account.Money < amount)
                {
                    session.Peer.Send(MessageType.IGM_MESSAGE_DIALOG, w => { w.Write(0); w.WriteUTFString(free < 0 ? "The table is full" : "Not enough chips"); w.Write(-1); });
                    return;
                }
                _server.State.Move(session.Account, -amount);
                _seats[free] = new Seat { Nick = session.Account.Login, Id = session.Account.Id, Stack = amount, Account = session.Account, Session = session };
                _waiting.Remove(session);
                SendGame();
                if (_meters.Contains(session))
                    session.Peer.Send(MessageType.IGM_HAND_STRENGTH_METER_STATUS, w => w.Write((int)HandStrengthMeterStateType.ACTIVE));
                _loop ??= Task.Run(LoopAsync);
            }
        }

        public void Answer(Session session, int step, PokerQueryType type, long money)
        {
            lock (_lock)
            {
                if (_toAct >= 0 && _seats[_toAct]?.Session == session && step == _step)
                    _answer?.TrySetResult((type, money));
            }
        }

        // A player who is not seated: TAKE_SEAT is answered with the buy-in; at a full table the client's
        // waiting button sends SIT_OUT (join the waiting list) and IM_BACK (leave it).
        public void Button(Session session, TablePlayerActionType action, int value)
        {
            lock (_lock)
            {
                Seat seat = HeroSeat(session);
                if (action == TablePlayerActionType.HAND_STRENGTH_METER && Tournament == null)
                {
                    if (value != 0) _meters.Add(session); else _meters.Remove(session);
                    session.Peer.Send(MessageType.IGM_HAND_STRENGTH_METER_STATUS, w => w.Write((int)(value != 0 ? HandStrengthMeterStateType.ACTIVE : HandStrengthMeterStateType.NOT_ACTIVE)));
                    if (seat != null && seat.InHand && !seat.Folded) Meter(seat);
                    return;
                }
                if (seat == null && Tournament == null)
                {
                    if (action == TablePlayerActionType.TAKE_SEAT)
                        AskBuyIn(session);
                    else if (action == TablePlayerActionType.SIT_OUT && !_waiting.Contains(session) && _seats.All(s => s != null))
                        _waiting.Add(session);
                    else if (action == TablePlayerActionType.IM_BACK)
                        _waiting.Remove(session);
                    else return;
                    TableServer();
                    return;
                }
                if (seat == null || (Tournament != null && action != TablePlayerActionType.SIT_OUT && action != TablePlayerActionType.IM_BACK)) return;
                switch (action)
                {
                    case TablePlayerActionType.SIT_OUT:
                    case TablePlayerActionType.SIT_OUT_NEXT_HAND:
                        seat.SitOut = true;
                        break;
                    case TablePlayerActionType.IM_BACK:
                        seat.SitOut = false;
                        break;
                    case TablePlayerActionType.STAND_UP:
                        seat.StandUp = true;
                        if (!seat.InHand) RemoveSeat(seat);
                        break;
                    case TablePlayerActionType.STAND_UP_NEXT_HAND:
                        seat.LeaveNextHand = value != 0;
                        break;
                    case TablePlayerActionType.ADD_MONEY:
                        if (seat.Stack < Config.MoneyStructureMaxBuyin) AskBuyIn(session, seat);
                        return;
                    default:
                        return;
                }
                if (_toAct == IndexOf(seat) && (seat.SitOut || seat.StandUp))
                    _answer?.TrySetResult((PokerQueryType.FOLD, 0));
                SendGame();
            }
        }

        // IGM_AUTOREBUY_CONFIG: after a hand, a stack under low% of the maximum buy-in is filled to high% of it.
        public void AutoRebuy(Session session, bool allow, int low, int high)
        {
            lock (_lock) _autoRebuy[session] = (allow, low, high);
        }

        public void Chat(Session session, int channel, string text)
        {
            var chat = new TicketChat
            {
                SourceRID = session.Account.Id, SourceID = session.Account.Id, SourceNick = session.Account.Login, SourceLeague = "", Text = text, TargetID = channel,
                Time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), TargetNick = ""
            };
            lock (_lock) SendAll(MessageType.IGM_CHAT, w => w.WriteChat(chat));
        }

        // Returns true when no one is left at the table.
        public bool Leave(Session session)
        {
            lock (_lock)
            {
                _watchers.Remove(session);
                _waiting.Remove(session);
                _meters.Remove(session);
                _autoRebuy.Remove(session);
                Seat seat = HeroSeat(session);
                if (seat != null && Tournament != null)
                {
                    seat.Session = null;
                    if (_toAct == IndexOf(seat)) _answer?.TrySetResult((PokerQueryType.CHECK, 0));
                }
                else if (seat != null && !session.Disconnected)
                {
                    seat.Session = null;
                    seat.SitOut = true;
                    if (_toAct == IndexOf(seat)) _answer?.TrySetResult((PokerQueryType.FOLD, 0));
                    Task.Delay(_server.Settings.SeatKeepMs).ContinueWith(_ => Release(seat));
                    return false;
                }
                else if (seat != null)
                {
                    seat.StandUp = true;
                    seat.SitOut = true;
                    if (_toAct == IndexOf(seat)) _answer?.TrySetResult((PokerQueryType.FOLD, 0));
                    if (!seat.InHand) RemoveSeat(seat);
                }
                return _watchers.Count == 0 && (Tournament == null || Tournament.Status == TournamentStatusType.CLOSE);
            }
        }

        private void RemoveSeat(Seat seat)
        {
            _server.State.Move(seat.Account, seat.Stack);
            _seats[IndexOf(seat)] = null;
            SeatFreed();
        }

        private bool HumansSeated => _seats.Any(s => s != null && !s.Bot);

        private void SendGame() => SendAll(MessageType.IGM_GAME, w => w.WriteGame(Game()));

        // PlayersButtons of a human's seat (GameTableLogic.UpdateFromGameInterfaceQuery): 3 stand up, 4 sit out, 5 I'm back,
        // and at a cash table 7 top-up, 27 hand strength meter, 28 stand up next hand; MiscButtons (those not
        // seated) 12 join and 13 leave the waiting list when the table is full.
        private GameInterface Game()
        {
            var game = new GameInterface();
            game.Config.GameMode = GameInterface.GameModeType.GAME;
            game.Query.MiscButtons[12] = game.Query.MiscButtons[13] = Tournament == null && _seats.All(s => s != null);
            for (int i = 0; i < GameInterface.SlotCount; i++)
            {
                Seat s = i < Seats ? _seats[i] : null;
                game.Config.SeatsStatus[i] = s == null ? SeatStatusType.Empty : s.SitOut ? SeatStatusType.PlayerSitOut : SeatStatusType.PlayerActive;
                if (s == null) continue;
                game.Config.Slots[i] = new PlayerInfoMini { ID = s.Id, Nick = s.Nick };
                game.Config.Players[i] = true;
                game.Config.PlayersTakePartInGame[i] = s.InHand;
                game.Query.PlayersButtons[i][8] = game.Query.PlayersButtons[i][9] = Tournament != null && Tournament.Rebuying(s);
                game.Query.PlayersButtons[i][3] = !s.Bot && Tournament == null;
                game.Query.PlayersButtons[i][4] = !s.Bot && !s.SitOut;
                game.Query.PlayersButtons[i][5] = !s.Bot && s.SitOut;
                game.Query.PlayersButtons[i][7] = !s.Bot && Tournament == null && s.Stack < Config.MoneyStructureMaxBuyin;
                game.Query.PlayersButtons[i][27] = game.Query.PlayersButtons[i][28] = !s.Bot && Tournament == null;
            }
            game.Status = Status();
            return game;
        }

        private GameInterfaceStatus Status()
        {
            // no one to act: seat 10, none at the table (as the client's hidden dealer button); Money counts the
            // hand's bets, which the client subtracts (BOARD_DATA BetsHand)
            var status = new GameInterfaceStatus { SideToMove = _toAct >= 0 ? _toAct : GameInterface.SlotCount, LastMoveStartTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            for (int i = 0; i < Seats; i++)
                status.Money[i] = _seats[i] == null ? 0 : _seats[i].Stack + _seats[i].Committed;
            return status;
        }

        private void SendAll(MessageType type, Action<System.IO.BinaryWriter> body)
        {
            byte[] frame = Wire.Frame(type, body);
            foreach (Session w in _watchers)
                w.Peer.Send(frame);
        }

        private void History(string text, Session only = null)
        {
            var element = new PokerHandHistoryElement { ID = _handId, Time = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Text = text };
            if (text.StartsWith("<hand ")) _history.Clear();
            _history.Add((element, only?.Account));
            if (only != null)
                only.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_POKER_HAND_HISTORY, element));
            else
                SendAll(MessageType.IGM_POKER_HAND_HISTORY, w => element.Serialize(w));
        }

        private static string CardText(IEnumerable<int> cards) => string.Concat(cards.Select(c => new Card(c).ToString()));

        private void MoneyMove(int animation, long pot, int seat, long amount)
        {
            var move = new MoneyMoveData { animation = animation, moneyInPot = pot };
            move.playersMoney[0] = amount;
            move.playersMoneySlot[0] = seat;
            SendAll(MessageType.IGM_POKER_MONEY_MOVE, w => w.WriteMoneyMove(move));
        }

        private long Pot => _seats.Where(s => s != null).Sum(s => s.Committed);

        // The pots of the bets the players made (main pot first, then side pots): consecutive contribution
        // levels that the same live players can win are one pot.
        private static List<(long amount, List<Seat> eligible)> Pots(List<Seat> players, Func<Seat, long> contribution)
        {
            var live = players.Where(s => !s.Folded).ToList();
            var pots = new List<(long amount, List<Seat> eligible)>();
            long previous = 0;
            foreach (long level in players.Select(contribution).Where(c => c > 0).Distinct().OrderBy(c => c))
            {
                long part = players.Sum(s => Math.Min(contribution(s), level) - Math.Min(contribution(s), previous));
                previous = level;
                var eligible = live.Where(s => contribution(s) >= level).ToList();
                if (pots.Count > 0 && (eligible.Count == 0 || pots[^1].eligible.SequenceEqual(eligible)))
                    pots[^1] = (pots[^1].amount + part, pots[^1].eligible);
                else
                    pots.Add((part, eligible.Count > 0 ? eligible : live));
            }
            return pots;
        }

        // BOARD_DATA as GameTableLogic reads it: each seat's bet of this street in BetsStreetStacks, the pots of
        // the earlier streets in PotHand; at the showdown every live hand face up; to a seated player who is
        // not to act, the pre-actions.
        private void Board(int toAct, bool showdown = false)
        {
            var inHand = _seats.Where(s => s != null && s.InHand).ToList();
            var pots = Pots(inHand, s => s.Committed - s.Bet);
            foreach (Session watcher in _watchers)
            {
                var board = new PokerBoardData { Dealer = _button, Step = _step };
                board.CommunityCards.Cards.AddRange(_board);
                for (int i = 0; i < pots.Count; i++)
                    board.PotHand[i] = pots[i].amount;
                for (int i = 0; i < GameInterface.SlotCount; i++)
                {
                    Seat s = i < Seats ? _seats[i] : null;
                    board.PlayerCards[i] = new CardsLine32();
                    if (s == null) continue;
                    if (s.InHand && !s.Folded)
                        board.PlayerCards[i].Cards.AddRange(s.Session == watcher || showdown ? s.Cards : s.Cards.Select(_ => -1));
                    board.BetsStreetStacks[i, 0] = s.Bet;
                    board.BetsHand[i] = s.Committed;
                    board.BetsLast[i] = s.Bet;
                }
                Seat actor = toAct >= 0 ? _seats[toAct] : null;
                Seat own = HeroSeat(watcher);
                if (actor != null && actor.Session == watcher)
                {
                    long call = Math.Min(CurrentBet - actor.Bet, actor.Stack);
                    board.AnswerCategory = PokerAnswerCategory.GAME;
                    board.ActionsPossible[0] = true;
                    board.ActionsPossible[1] = true;
                    board.ActionsPossible[2] = call == 0;
                    board.ActionsPossible[4] = call > 0;
                    board.ActionsPossible[6] = actor.Stack > call;
                    board.ActionsPossible[16] = CurrentBet == 0;
                    board.CallCost = call;
                    board.RaiseTo = Math.Min(MinRaiseTo, actor.Bet + actor.Stack);
                    board.RaiseToMax = actor.Bet + actor.Stack;
                }
                else if (own != null && own.CanAct && toAct >= 0)
                {
                    long call = Math.Min(CurrentBet - own.Bet, own.Stack);
                    board.ActionsPossible[0] = true;
                    board.ActionsPossible[1] = true;
                    board.ActionsPossible[2] = call == 0;
                    board.ActionsPossible[4] = call > 0;
                    board.ActionsPossible[5] = true;
                    board.CallCost = call;
                }
                watcher.Peer.Send(MessageType.IGM_BOARD_DATA, w => w.WriteBoard(board));
            }
            SendAll(MessageType.IGM_GAME_STATUS, w => w.WriteStatus(Status()));
        }

        private long CurrentBet => _seats.Where(s => s != null && s.InHand).Select(s => s.Bet).DefaultIfEmpty(0).Max();
        private long _lastRaise;
        private long MinRaiseTo => CurrentBet + Math.Max(_lastRaise, Lb);

        private async Task LoopAsync()
        {
            try
            {
                int waited = 0;
                while (!_server.Stopping.IsCancellationRequested)
                {
                    bool absent, rebuying;
                    lock (_lock)
                    {
                        absent = Tournament != null && _seats.Any(s => s != null && !s.Bot && s.Session == null);
                        rebuying = Tournament != null && _seats.Any(s => s != null && Tournament.Rebuying(s));
                    }
                    if (absent && waited++ < 60 || rebuying)
                    {
                        await Task.Delay(500);
                        continue;
                    }
                    lock (_lock)
                    {
                        // busted players who did not rebuy are out
                        foreach (Seat s in _seats.Where(s => s != null && s.Stack == 0 && Tournament != null).ToList())
                        {
                            _seats[IndexOf(s)] = null;
                            Tournament.Out(s, _seats.Count(o => o != null) + 1);
                        }
                        if (Tournament != null && _seats.Count(s => s != null) < 2)
                        {
                            Tournament.Finish(_seats.First(s => s != null));
                            return;
                        }
                        if (Tournament == null && !HumansSeated) { _loop = null; return; }
                        foreach (Seat bot in _seats.Where(s => s != null && s.Bot && s.Stack < Lb * 2 && Tournament == null))
                            bot.Stack = Lb * 100;
                        if (Tournament != null && Tournament.Begin())
                            SendAll(MessageType.IGM_TOURNAMENT, w => w.WriteTournament(Tournament.Config()));
                        if (Tournament != null && ++_hands % Tournament.HandsPerLevel == 0)
                        {
                            Config.MoneyStructureSb *= 2;
                            Config.MoneyStructureLb *= 2;
                            Tournament.Level++;
                            SendAll(MessageType.IGM_TOURNAMENT_POKER_CONFIG, Tournament.WritePokerConfig);
                        }
                    }
                    await PlayHandAsync();
                    await Task.Delay(Math.Max(50, _server.Settings.BotDelayMs * 2));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("table " + Config.Server.GID + ": " + e);
                lock (_lock) _loop = null;
            }
        }

        private int Next(int from, Func<Seat, bool> ok)
        {
            for (int k = 1; k <= Seats; k++)
            {
                int i = (from + k) % Seats;
                if (_seats[i] != null && ok(_seats[i])) return i;
            }
            return -1;
        }

        private async Task PlayHandAsync()
        {
            var deck = Enumerable.Range(0, 52).ToList();
            List<Seat> players;
            lock (_lock)
            {
                foreach (Seat s in _seats.Where(s => s != null))
                {
                    s.InHand = (Tournament != null || !s.SitOut) && s.Stack > 0;
                    s.Folded = s.Acted = false;
                    s.Bet = s.Committed = 0;
                    s.Cards.Clear();
                }
                players = _seats.Where(s => s != null && s.InHand).ToList();
                if (players.Count < 2)
                {
                    foreach (Seat s in players) s.InHand = false;
                    return;
                }
                for (int i = deck.Count - 1; i > 0; i--)
                {
                    int j = _server.State.Next(i + 1);
                    (deck[i], deck[j]) = (deck[j], deck[i]);
                }
                _board.Clear();
                _handId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                _button = Next(_button < 0 ? Seats - 1 : _button, s => s.InHand);
                SendGame();
                History($"<hand id=\"{_handId}\" tablename=\"{SecurityElement.Escape(Config.TableName)}\" seats=\"{Seats}\" game=\"3000\" betting=\"NL\" stakes=\"{Sb}/{Lb}\" button=\"{_button + 1}\" flags=\"{(Tournament != null ? "t" : "")}\" gamestart=\"{DateTime.UtcNow:yyyy-MM-ddTHH:mm:ss}\">");
                foreach (Seat s in players)
                    History($"<setup seat=\"{IndexOf(s) + 1}\" nick=\"{SecurityElement.Escape(s.Nick)}\" amount=\"{s.Stack}\"/>");
                History("<round name=\"PREFLOP\"/>");
                int sb = players.Count == 2 ? _button : Next(_button, s => s.InHand);
                int bb = Next(sb, s => s.InHand);
                Post(sb, Sb, "POST_SB");
                Post(bb, Lb, "POST_BB");
                _lastRaise = Lb;
                int d = 0;
                foreach (Seat s in players) s.Cards.AddRange(new[] { deck[d++], deck[d++] });
                foreach (Seat s in players.Where(s => s.Session != null))
                    History($"<cards action=\"DEAL\" seat=\"{IndexOf(s) + 1}\" faceup=\"{CardText(s.Cards)}\"/>", s.Session);
                deck.RemoveRange(0, d);
                Meters();
                _toAct = Next(bb, s => s.CanAct);
            }
            string[] streets = { "PREFLOP", "FLOP", "TURN", "RIVER" };
            for (int street = 0; street < 4; street++)
            {
                if (street > 0)
                {
                    lock (_lock)
                    {
                        foreach (Seat s in players) { s.Bet = 0; s.Acted = false; }
                        _lastRaise = Lb;
                        int count = street == 1 ? 3 : 1;
                        _board.AddRange(deck.Take(count));
                        deck.RemoveRange(0, count);
                        History($"<round name=\"{streets[street]}\" cards=\"{CardText(_board)}\"/>");
                        Meters();
                        _toAct = Next(_button, s => s.CanAct);
                    }
                }
                await BettingRoundAsync();
                if (players.Count(s => !s.Folded) < 2) break;
            }
            lock (_lock)
                Finish(players, deck);
            await Task.Delay(_server.Settings.HandEndMs, _server.Stopping);
            lock (_lock)
                EndHand(players);
        }

        private void Post(int seat, long amount, string action)
        {
            Seat s = _seats[seat];
            amount = Math.Min(amount, s.Stack);
            s.Stack -= amount;
            s.Bet += amount;
            s.Committed += amount;
            History($"<actiongame seat=\"{seat + 1}\" action=\"{action}\" amount=\"{amount}\"/>");
            MoneyMove(0, Pot, seat, amount);
        }

        private async Task BettingRoundAsync()
        {
            while (true)
            {
                Seat actor;
                Task<(PokerQueryType type, long money)> answer = null;
                lock (_lock)
                {
                    var live = _seats.Where(s => s != null && s.InHand && !s.Folded).ToList();
                    bool done = live.Count < 2 || live.All(s => s.Stack == 0 || (s.Acted && s.Bet == CurrentBet))
                        || (live.Count(s => s.Stack > 0) < 2 && live.All(s => s.Stack == 0 || s.Bet >= CurrentBet));
                    if (done || _toAct < 0)
                    {
                        _toAct = -1;
                        return;
                    }
                    actor = _seats[_toAct];
                    _step++;
                    if (actor.Session != null && !actor.SitOut && !actor.StandUp)
                    {
                        _answer = new TaskCompletionSource<(PokerQueryType, long)>(TaskCreationOptions.RunContinuationsAsynchronously);
                        answer = _answer.Task;
                    }
                    Board(_toAct);
                }
                (PokerQueryType type, long money) decision;
                if (answer != null)
                {
                    var timeout = Task.Delay(TimeSpan.FromSeconds(Config.TimeTimePerMoveSec), _server.Stopping);
                    decision = await Task.WhenAny(answer, timeout) == answer ? answer.Result : (PokerQueryType.FOLD, 0L);
                }
                else
                {
                    if (actor.Bot) await Task.Delay(_server.Settings.BotDelayMs);
                    lock (_lock) decision = actor.Bot ? BotDecision(actor) : (PokerQueryType.CHECK, 0L);
                }
                lock (_lock)
                {
                    Apply(_toAct, decision.type, decision.money);
                    _toAct = Next(_toAct, s => s.CanAct);
                }
            }
        }

        private void Apply(int seat, PokerQueryType type, long money)
        {
            Seat s = _seats[seat];
            long call = Math.Min(CurrentBet - s.Bet, s.Stack);
            if (type == PokerQueryType.CHECK && call > 0) type = PokerQueryType.FOLD;
            if (type == PokerQueryType.CALL && call == 0) type = PokerQueryType.CHECK;
            if ((type == PokerQueryType.RAISE || type == PokerQueryType.RAISE_DOUBLE) && s.Stack <= call) type = call > 0 ? PokerQueryType.CALL : PokerQueryType.CHECK;
            s.Acted = true;
            string action;
            long amount = 0;
            switch (type)
            {
                case PokerQueryType.CHECK:
                    action = "CHECK";
                    break;
                case PokerQueryType.CALL:
                    action = "CALL";
                    amount = call;
                    break;
                case PokerQueryType.RAISE:
                case PokerQueryType.RAISE_DOUBLE:
                    long to = Math.Min(Math.Max(money, MinRaiseTo), s.Bet + s.Stack);
                    action = CurrentBet == 0 ? "BET" : "RAISE";
                    _lastRaise = Math.Max(_lastRaise, to - CurrentBet);
                    amount = to - s.Bet;
                    foreach (Seat other in _seats.Where(o => o != null && o != s)) other.Acted = false;
                    break;
                default:
                    action = "FOLD";
                    s.Folded = true;
                    break;
            }
            s.Stack -= amount;
            s.Bet += amount;
            s.Committed += amount;
            History($"<actiongame seat=\"{seat + 1}\" action=\"{action}\" amount=\"{amount}\"/>");
            if (amount > 0) MoneyMove(0, Pot, seat, amount);
        }

        public static HandRank Best(IEnumerable<int> cards)
        {
            var set = new CardSet();
            set.AddRange(cards.Select(c => new Card(c)));
            HandRank best = null;
            foreach (CardSet five in CardUtilities.Combinations(set, 0, Math.Min(5, set.Count)))
            {
                HandRank rank = CardUtilities.CalculateWinCards(five);
                if (best == null || rank.CompareTo(best) > 0) best = rank;
            }
            return best;
        }

        // The plain rule: preflop a pair or a card of ten and up plays, a pair of tens and up raises;
        // after the flop a pair or better plays and two pairs or better bets; otherwise check or fold.
        private (PokerQueryType, long) BotDecision(Seat bot)
        {
            long call = CurrentBet - bot.Bet;
            int strength;
            if (_board.Count == 0)
            {
                var ranks = bot.Cards.Select(c => c % 13).ToList();
                strength = ranks[0] == ranks[1] ? (ranks[0] >= 8 ? 2 : 1) : ranks.Max() >= 8 ? 1 : 0;
            }
            else
            {
                HandRankType type = Best(bot.Cards.Concat(_board)).HandRankType;
                strength = type >= HandRankType.TWO_PAIRS ? 2 : type >= HandRankType.ONE_PAIR ? 1 : 0;
            }
            if (strength == 2 && _lastRaise <= Lb * 4)
                return (PokerQueryType.RAISE, CurrentBet + Math.Max(Pot / 2, MinRaiseTo - CurrentBet));
            if (call == 0) return (PokerQueryType.CHECK, 0);
            if (strength >= 1 && call <= Math.Max(Lb * 10, Pot)) return (PokerQueryType.CALL, call);
            return (PokerQueryType.FOLD, 0);
        }

        private void Finish(List<Seat> players, List<int> deck)
        {
            var live = players.Where(s => !s.Folded).ToList();
            bool showdown = live.Count > 1;
            if (showdown)
            {
                while (_board.Count < 5) { _board.Add(deck[0]); deck.RemoveAt(0); }
                History($"<round name=\"SHOWDOWN\" cards=\"{CardText(_board)}\"/>");
                foreach (Seat s in players) s.Bet = 0;
                Board(-1, true);
                foreach (Seat s in live)
                    History($"<cards action=\"SHOW\" seat=\"{IndexOf(s) + 1}\" faceup=\"{CardText(s.Cards)}\" handrank=\"{HandText(s)}\"/>");
            }
            var ranks = live.ToDictionary(s => s, s => showdown ? Best(s.Cards.Concat(_board)) : null);
            var won = new Dictionary<Seat, long>();
            var pots = Pots(players, s => s.Committed);
            for (int pot = 0; pot < pots.Count; pot++)
            {
                var (part, eligible) = pots[pot];
                var winners = showdown ? eligible.Where(s => eligible.All(o => ranks[s].CompareTo(ranks[o]) >= 0)).ToList() : eligible;
                for (int i = 0; i < winners.Count; i++)
                {
                    Seat s = winners[i];
                    long share = part / winners.Count + (i < part % winners.Count ? 1 : 0);
                    won[s] = won.GetValueOrDefault(s) + share;
                    s.Stack += share;
                    History($"<win seat=\"{IndexOf(s) + 1}\" amount=\"{share}\" pot=\"{pot}\" part=\"FULL\"" + (showdown ? $" handrank=\"{HandText(s)}\"" : "") + "/>");
                    MoneyMove(1, 0, IndexOf(s), share);
                }
            }
            foreach (Seat s in players.Where(s => !s.Bot))
            {
                Account a = s.Account;
                long net = won.GetValueOrDefault(s) - s.Committed;
                a.HandsPlayed++;
                if (won.ContainsKey(s))
                {
                    a.HandsWon++;
                    a.BiggestPot = Math.Max(a.BiggestPot, won[s]);
                    if (showdown) a.BestHand = HandText(s);
                }
                if (Tournament == null && s.Session != null) _server.Lobby.GrindHand(s.Session, a, Lb);
                _server.Lobby.SendStatus(a);
                if (Tournament != null) continue;
                if (net > 0) a.MoneyWon += net; else a.MoneyLost -= net;
            }
            foreach (Seat s in players.Where(s => !s.Bot))
                _server.Lobby.SendStats(s.Account);
            SendAll(MessageType.IGM_GAME_STATUS, w => w.WriteStatus(Status()));
        }

        // After SERVER_HAND_END_MS with the showdown on the table: top-ups, </hand>, leaving and busted seats.
        private void EndHand(List<Seat> players)
        {
            foreach (Seat s in players.Where(s => s.Account != null && Tournament == null))
            {
                if (s.Session != null && _autoRebuy.TryGetValue(s.Session, out var auto) && auto.allow && s.Stack * 100 < Config.MoneyStructureMaxBuyin * auto.low)
                    s.TopUp = Math.Max(s.TopUp, Config.MoneyStructureMaxBuyin * auto.high / 100 - s.Stack);
                TopUp(s, s.TopUp);
                s.TopUp = 0;
            }
            foreach (Seat s in players) s.InHand = false;
            _toAct = -1;
            SendAll(MessageType.IGM_GAME_STATUS, w => w.WriteStatus(Status()));
            History("</hand>");
            foreach (Seat s in _seats.Where(s => s != null && !s.Bot && (s.StandUp || s.LeaveNextHand)).ToList())
                RemoveSeat(s);
            SendGame();
            var busted = players.Where(s => s.Stack == 0 && _seats.Contains(s) && (Tournament != null || !s.Bot)).OrderBy(s => s.Committed).ToList();
            foreach (Seat s in busted)
            {
                if (Tournament != null && Tournament.OfferRebuy(s))
                {
                    SendGame();
                    continue;
                }
                _seats[IndexOf(s)] = null;
                if (Tournament != null)
                    Tournament.Out(s, _seats.Count(o => o != null) + 1);
                else if (s.Session != null)
                    AskBuyIn(s.Session);
            }
        }

        // The best five cards, as the client reads a handrank (CardsElement, WinElement).
        private string HandText(Seat s) => string.Concat(Best(s.Cards.Concat(_board)).HandRankCards.Select(c => c.ToString()));

        private void Meters()
        {
            foreach (Seat s in _seats.Where(s => s != null && s.Session != null && s.InHand && _meters.Contains(s.Session)))
                Meter(s);
        }

        // IGM_HAND_STRENGTH_METER_UPDATE: the hands of one opponent, of all the cards not seen, that the
        // player's cards and the board beat or tie; the client shows Values[2], the percentage.
        private void Meter(Seat seat)
        {
            var known = seat.Cards.Concat(_board).ToList();
            HandRank own = Best(known);
            var rest = Enumerable.Range(0, 52).Except(known).ToList();
            int wins = 0, ties = 0, total = 0;
            for (int a = 0; a < rest.Count; a++)
                for (int b = a + 1; b < rest.Count; b++, total++)
                {
                    int compared = own.CompareTo(Best(_board.Append(rest[a]).Append(rest[b])));
                    if (compared > 0) wins++;
                    else if (compared == 0) ties++;
                }
            int percent = (wins * 2 + ties) * 50 / total;
            seat.Session.Peer.Send(MessageType.IGM_HAND_STRENGTH_METER_UPDATE, w => { w.Write(3); w.Write(wins); w.Write(ties); w.Write(percent); });
        }
    }
}

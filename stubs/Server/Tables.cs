// Stand-in for the company's cash table room: the port every cash table is reached on.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Messages;

namespace PokerServer
{
    // The table room on SERVER_TABLE_PORT: one port for every cash table; the ACCESS TableConfig's GID
    // (the seat reservation's) names the table.
    public class Tables : Room
    {
        private readonly ConcurrentDictionary<string, CashTable> _tables = new ConcurrentDictionary<string, CashTable>();
        private int _nextTable;

        public Tables(GameServer server) : base(server)
        {
        }

        public void Start() => Start(Server.Settings.TablePort);

        public CashTable Create(long sb, long lb)
        {
            int id = System.Threading.Interlocked.Increment(ref _nextTable);
            var table = new CashTable(Server, id, sb, lb);
            _tables[table.Config.Server.GID] = table;
            return table;
        }

        public CashTable Create(Tournament tournament)
        {
            var table = new CashTable(Server, System.Threading.Interlocked.Increment(ref _nextTable), tournament);
            _tables[table.Config.Server.GID] = table;
            return table;
        }

        public void Remove(CashTable table) => _tables.TryRemove(table.Config.Server.GID, out _);

        public CashTable Find(int tableId) => _tables.Values.FirstOrDefault(t => t.Config.Server.TableID == tableId);

        public System.Collections.Generic.List<CashTable> Keeping(Account account) => _tables.Values.Where(t => t.Keeps(account)).ToList();

        // A bot seated at a table, as an account of its own: player_info names bots too.
        public Account Bot(int playerId) => _tables.Values.Select(t => t.SeatOf(playerId)).Where(s => s != null && s.Bot).Select(s => new Account { Id = s.Id, Login = s.Nick }).FirstOrDefault();

        public int PlayersAt(long lb) => _tables.Values.Where(t => t.Config.MoneyStructureLb == lb).Sum(t => t.SeatedCount);

        protected override bool Accept(Session session, TableConfig requested)
        {
            if (!_tables.TryGetValue(requested.Server.GID ?? string.Empty, out CashTable table))
            {
                session.Peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_CONNECTION_REJECT, "No such table"));
                return false;
            }
            session.Data = table;
            SendSession(session, HttpHost.CashRoom);
            table.Join(session);
            Server.Lobby.Friends.Joined(session, table);
            return true;
        }

        protected override void Handle(Session session, MessageType type, BinaryReader body)
        {
            var table = (CashTable)session.Data;
            switch (type)
            {
                case MessageType.IGM_USER_COMMAND:
                    table.Rebuy(session, (UserCommandType)body.ReadInt32());
                    break;
                case MessageType.IGM_BUYIN:
                    var ticket = new TicketBuyin();
                    ticket.Deserialize(body);
                    bool seated = table.Seated(session);
                    table.BuyIn(session, ticket.MoneyRequested);
                    if (!seated && table.Seated(session) && table.Tournament == null)
                        Server.Lobby.Friends.SatDown(session.Account, table);
                    break;
                case MessageType.IGM_POKER_QUERY:
                    int step = body.ReadInt32();
                    body.ReadInt32();
                    var query = (PokerQueryType)body.ReadInt32();
                    table.Answer(session, step, query, body.ReadInt64());
                    break;
                case MessageType.IGM_BUTTON_CLICKED:
                    body.ReadInt32();
                    table.Button(session, (TablePlayerActionType)body.ReadInt32(), body.ReadInt32());
                    break;
                case MessageType.IGM_CHAT_CS:
                    table.Chat(session, body.ReadInt32(), body.ReadUTFString());
                    break;
                case MessageType.IGM_AUTOREBUY_CONFIG:
                    table.AutoRebuy(session, body.ReadBoolean(), body.ReadInt32(), body.ReadInt32());
                    break;
            }
        }

        protected override void Closed(Session session)
        {
            var table = (CashTable)session.Data;
            Server.Lobby.Friends.Left(session);
            if (table != null && table.Leave(session))
                Remove(table);
        }
    }
}

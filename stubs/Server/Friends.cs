// Stand-in for the company's friends service, as the virtual lobby carries it: friends online, their
// tables, invitations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Messages;

namespace PokerServer
{
    // Friends, by the stand-in's plain rule: every other account the server knows is a friend. Where a
    // player is, is one instance per lobby login and per cash-table connection; the lobby sends each
    // player ONLINE_FRIENDS (the friends' instances, then the friends offline) at login and
    // ONLINE_FRIEND / ONLINE_FRIEND_REMOVE as friends come and go, SOCIAL_EVENT 2031 when a friend
    // sits at a cash table, and passes an invitation to a table on as SEAT_RESERVATION_ATTRACT.
    public class Friends
    {
        private const int FriendJoinedCashGame = 2031;
        private const long InvitationMs = 60000;
        private readonly GameServer _server;
        private readonly Dictionary<Session, (int id, CashTable table)> _instances = new Dictionary<Session, (int, CashTable)>();
        private readonly Dictionary<int, ulong> _offlineSince = new Dictionary<int, ulong>();
        private readonly List<Session> _lobby = new List<Session>();
        private int _nextInstance;

        public Friends(GameServer server)
        {
            _server = server;
        }

        private static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public void LoggedIn(Session session)
        {
            lock (_instances)
            {
                var others = _instances.Where(i => i.Key.Account.Id != session.Account.Id).ToList();
                var offline = _server.State.All().Where(a => a.Id != session.Account.Id && others.All(i => i.Key.Account != a)).ToList();
                session.Peer.Send(MessageType.IGM_ONLINE_FRIENDS, w =>
                {
                    w.Write(others.Count);
                    foreach (var i in others)
                        WriteInstance(w, i.Value.id, i.Key.Account, i.Value.table);
                    w.Write(offline.Count);
                    foreach (Account a in offline)
                    {
                        w.Write(a.Id);
                        w.Write(_offlineSince.GetValueOrDefault(a.Id));
                    }
                });
                _lobby.Add(session);
                Came(session, null);
            }
        }

        public void LoggedOut(Session session)
        {
            lock (_instances)
            {
                _lobby.Remove(session);
                Went(session);
            }
        }

        public void Joined(Session session, CashTable table)
        {
            if (table.Tournament == null)
                lock (_instances) Came(session, table);
        }

        public void Left(Session session)
        {
            lock (_instances) Went(session);
        }

        public void SatDown(Account account, CashTable table)
        {
            string text = "playerId=" + account.Id + "&player_nick=" + Uri.EscapeDataString(account.Login) + "&table_gid=" + table.Config.Server.GID
                + "&table_id=" + table.Config.Server.TableID + "&table_sb=" + table.Config.MoneyStructureSb + "&table_lb=" + table.Config.MoneyStructureLb;
            ToFriends(account, MessageType.IGM_SOCIAL_EVENT, w => { w.Write(account.Id); w.Write(FriendJoinedCashGame); w.WriteUTFString(text); });
        }

        // IGM_INVITE_PLAYER_TO_GAME from the inviting player's lobby: the friend's lobby gets the table's seat reservation.
        public void Invite(Session from, int friendId, int tableId)
        {
            CashTable table = _server.Tables.Find(tableId);
            Session friend;
            lock (_instances) friend = _lobby.LastOrDefault(s => s.Account.Id == friendId);
            if (table == null || friend == null || friendId == from.Account.Id)
                return;
            friend.Peer.Send(MessageType.IGM_SEAT_RESERVATION_ATTRACT, w =>
            {
                w.WriteSeatReservation(Reservation(table));
                w.Write(InvitationMs);
                w.Write((int)AttractionSourceType.ATTRACT_INVITED_PLAYER_TO_TABLE);
                w.Write(from.Account.Id);
            });
        }

        public SeatReservation Reservation(CashTable table)
        {
            var reservation = new SeatReservation { TableConfig = table.Config, RoomID = HttpHost.CashRoom, Address = 0x0100007F };
            reservation.Ports.Add((ushort)_server.Settings.TablePort);
            return reservation;
        }

        private void Came(Session session, CashTable table)
        {
            int id = ++_nextInstance;
            _instances[session] = (id, table);
            ToFriends(session.Account, MessageType.IGM_ONLINE_FRIEND, w => WriteInstance(w, id, session.Account, table));
        }

        private void Went(Session session)
        {
            if (!_instances.Remove(session, out var instance))
                return;
            if (_instances.Keys.All(s => s.Account != session.Account))
                _offlineSince[session.Account.Id] = Now;
            ToFriends(session.Account, MessageType.IGM_ONLINE_FRIEND_REMOVE, w => { w.Write(instance.id); w.Write(false); });
        }

        private void ToFriends(Account account, MessageType type, Action<BinaryWriter> body)
        {
            byte[] frame = Wire.Frame(type, body);
            lock (_instances)
                foreach (Session s in _lobby.Where(s => s.Account != account))
                    s.Peer.Send(frame);
        }

        // an instance: id, PlayerInstance (PlayerInfoMini, VIP, room, table GID), RoomInfoLong (room, game, name, address, ports, flags)
        private void WriteInstance(BinaryWriter w, int id, Account account, CashTable table)
        {
            int room = table == null ? HttpHost.LobbyRoom : HttpHost.CashRoom;
            w.Write(id);
            new PlayerInfoMini { ID = account.Id, Nick = account.Login }.Serialize(w);
            w.Write(account.Guest ? PlayerInfo.ACCESS_GUEST : PlayerInfo.ACCESS_PLAYER);
            w.Write(room);
            w.WriteUTFString(table?.Config.Server.GID ?? string.Empty);
            w.Write(room);
            w.Write(3000);
            w.WriteUTFString(table == null ? "Virtual lobby" : table.Config.TableName);
            w.WriteUTFString("127.0.0.1");
            w.WriteUTFString((table == null ? _server.Settings.LobbyPort : _server.Settings.TablePort).ToString());
            w.Write(new BitArray32());
        }
    }
}

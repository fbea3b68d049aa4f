// Stand-in for the servers' side of the socket protocol: a TCP peer's framing, and writers for the
// structures the client only reads.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Messages;

namespace PokerServer
{
    // One TCP peer. Frames as the client's ConnectionMessageSerializer makes them:
    // int32 total length (header included), int32 MessageType, body; little-endian.
    public class Peer : IDisposable
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        public Peer(TcpClient client)
        {
            _client = client;
            _client.NoDelay = true;
            _stream = client.GetStream();
        }

        public bool Closed { get; private set; }

        public async Task<(MessageType type, BinaryReader body)> ReadAsync(CancellationToken token)
        {
            byte[] header = await ReadExactAsync(8, token);
            int length = header.ReadInt(0);
            if (length < 8 || length > 1 << 24)
                throw new InvalidDataException("Bad frame length " + length);
            byte[] body = await ReadExactAsync(length - 8, token);
            return ((MessageType)header.ReadInt(4), new BinaryReader(new MemoryStream(body)));
        }

        private async Task<byte[]> ReadExactAsync(int count, CancellationToken token)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = await _stream.ReadAsync(buffer, read, count - read, token);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        public void Send(byte[] frame)
        {
            if (Closed) return;
            _sendLock.Wait();
            try
            {
                _stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                Closed = true;
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public void Send(MessageType type) => Send(ConnectionMessageSerializer.SerializeMessage(type));

        public void Send(MessageType type, Action<BinaryWriter> body) => Send(Wire.Frame(type, body));

        public void Dispose()
        {
            Closed = true;
            _client.Dispose();
        }
    }

    // Writers for the client's wire structures that only read themselves; each writes the fields in
    // the order of the class's own Deserialize (see the layout comment on each client class). The one
    // reader, ReadConnectionConfig, reads what the client only writes, in the order of its Serialize.
    public static class Wire
    {
        public static byte[] Frame(MessageType type, Action<BinaryWriter> body)
        {
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write(0);
            writer.Write((int)type);
            body(writer);
            writer.Flush();
            stream.Position = 0;
            writer.Write((int)stream.Length);
            return stream.ToArray();
        }

        public static void WritePlayer(this BinaryWriter w, Player p)
        {
            PlayerInfo i = p.Info;
            w.Write(i.RID);
            w.Write(i.ID);
            w.Write(i.SocialAppID);
            w.WriteUTFString(i.Nick);
            w.WriteUTFString(i.League);
            w.Write(i.VIP);
            w.Write(i.Admin);
            w.Write(i.TableNumber);
            w.Write(i.TableID);
            w.Write(i.LID);
            w.WriteUTFString(i.Flag);
            w.Write(i.InitialRoomFlags);
            w.Write(i.GameType);
            p.Money.Serialize(w);
            p.ResultsPoker.Serialize(w);
        }

        public static void WriteGame(this BinaryWriter w, GameInterface g)
        {
            w.WriteConfig(g.Config);
            w.WriteQuery(g.Query);
            w.WriteStatus(g.Status);
        }

        public static void WriteConfig(this BinaryWriter w, GameInterfaceConfig c)
        {
            w.Write(c.GameType);
            w.Write((int)c.GameMode);
            w.Write(c.Players);
            w.Write(c.PlayersTakePartInGame);
            w.Write(GameInterface.SlotCount);
            for (int i = 0; i < GameInterface.SlotCount; i++)
            {
                c.Slots[i].Serialize(w);
                w.Write((int)c.SeatsStatus[i]);
            }
        }

        public static void WriteQuery(this BinaryWriter w, GameInterfaceQuery q)
        {
            w.Write(q.MiscButtons);
            w.Write(GameInterface.SlotCount);
            foreach (BitArray32 buttons in q.PlayersButtons)
                w.Write(buttons);
        }

        public static void WriteStatus(this BinaryWriter w, GameInterfaceStatus s)
        {
            w.Write(s.SideToMove);
            w.Write(s.LastMoveStartTime);
            w.Write(GameInterface.SlotCount);
            for (int i = 0; i < GameInterface.SlotCount; i++)
            {
                w.Write(s.Money[i]);
                w.Write(s.TimeSlots[i]);
            }
        }

        public static void WriteBoard(this BinaryWriter w, PokerBoardData b)
        {
            w.WriteCards(b.CommunityCards);
            w.Write((byte)(b.IsShowdownAllin ? 1 : 0));
            w.Write(GameInterface.SlotCount);
            for (int i = 0; i < GameInterface.SlotCount; i++)
            {
                w.Write(b.ShowdownOdds[i]);
                w.WriteCards(b.PlayerCards[i] ?? new CardsLine32());
                w.Write(b.SlotMoney[i]);
                w.Write(b.BetsHand[i]);
                w.Write(b.PotHand[i]);
                for (int j = 0; j < 4; j++)
                    w.Write(b.BetsStreetStacks[i, j]);
                w.Write(b.LastAnswer[i]);
                w.Write(b.BetsLast[i]);
            }
            w.Write(b.PotDead);
            w.Write(b.Rake);
            w.Write(b.ActionsPossible);
            w.Write(b.CallCost);
            w.Write(b.RaiseTo);
            w.Write(b.RaiseToMax);
            w.Write(b.QueryReason);
            w.Write(b.QueryCount);
            w.Write(b.MinCardsToDrop);
            w.Write(b.MaxCardsToDrop);
            w.Write((int)b.AnswerCategory);
            w.Write(b.Dealer);
            w.Write(b.Step);
        }

        public static void WriteMoneyMove(this BinaryWriter w, MoneyMoveData m)
        {
            w.Write(m.animation);
            w.Write(m.moneyInPot);
            w.Write(m.potNumber);
            w.Write(GameInterface.SlotCount);
            for (int i = 0; i < GameInterface.SlotCount; i++)
            {
                w.Write(m.playersMoney[i]);
                w.Write(m.playersMoneySlot[i]);
            }
        }

        public static void WriteSeatReservation(this BinaryWriter w, SeatReservation r)
        {
            r.TableConfig.Serialize(w);
            w.Write(r.RoomID);
            w.Write(r.Address);
            w.Write(r.Ports.Count);
            foreach (ushort port in r.Ports)
                w.Write(port);
        }

        public static void WriteRoom(this BinaryWriter w, RoomConfig r)
        {
            w.WriteUTFString(r.ConfigGameName);
            w.Write(r.ConfigGameNumber);
            w.Write(r.ConfigGameInstance);
            w.WriteUTFString(r.ConfigRoomName);
            w.Write(r.ConfigRoomNumber);
            w.Write(r.ConfigRoomGroup);
            w.Write(r.ConfigConfigGroup);
            w.Write(r.ConfigAdminGroup);
            w.Write(r.ConfigRatingGroup);
            w.Write(r.RuntimeTime);
            w.Write(r.RuntimeAddr);
            w.Write(r.RuntimePorts.Count);
            foreach (ushort port in r.RuntimePorts)
                w.Write(port);
            w.Write(r.RuntimeFlags);
            w.WriteUTFString(r.DetailsComment);
            w.WriteUTFString(r.DetailsCountry);
            foreach (BitArray128 bits in new[] { r.DetailsChat, r.DetailsAccess, r.DetailsTables, r.DetailsGames, r.DetailsSettings, r.DetailsParams })
                w.Write(bits);
            foreach (int n in new[] { r.DetailsChatHoursLimitPlayer, r.DetailsChatHoursLimitVip, r.DetailsChatGamesLimitPlayer, r.DetailsChatGamesLimitVip,
                         r.DetailsAccessLimitGuest, r.DetailsAccessLimitPlayer, r.DetailsAccessLimitVip, r.DetailsAccessLimitAtd, r.DetailsTablesLimitGuest,
                         r.DetailsTablesLimitPlayer, r.DetailsTablesLimitVip, r.DetailsTablesLimitAtd, r.DetailsTablesPreopened, r.DetailsInactiveTime,
                         r.DetailsTablesLimitTimeout })
                w.Write(n);
            w.WriteUTFString(r.DetailsGameSettings);
            w.WriteUTFString(r.DetailsTableSettings);
            w.Write(r.DetailsRatingMin);
            w.Write(r.DetailsRatingMax);
            w.Write(r.DetailsGameChipsMin);
        }

        public static void WriteTournament(this BinaryWriter w, TournamentConfig c)
        {
            w.Write(c.TournamentID);
            w.Write(c.TemplateID);
            w.Write((int)c.Type);
            w.Write((int)c.Mode);
            w.Write((int)c.Status);
            w.WriteUTFString(c.Name);
            w.WriteUTFString(c.Description);
            w.Write(c.RoomConfig);
            w.Write((byte)((c.GameChipsGame ? 1 : 0) | (c.RealMoneyGame ? 2 : 0)));
            w.WriteUTFString(c.Currency);
            foreach (ulong fee in new[] { c.EntryFee, c.MaintenanceFee, c.RebuyFee, c.RebuyMaintenanceFee, c.PotTotal })
                w.Write(fee);
            w.Write(c.TargetTournamentID);
            w.Write(c.OpenTime);
            w.Write(c.GameSignupStart);
            w.Write(c.GameSignupEnd);
            w.Write(c.TournamentStart);
            w.Write(c.TournamentEnd);
            w.Write(c.RoundStart);
            w.Write(c.CloseTime);
            foreach (int n in new[] { c.GamesPerRound, c.RoundCompleted, c.RoundCount, c.PlayersSigned, c.PlayersPlaying, c.PlayersMin, c.PlayersMax })
                w.Write(n);
            w.Write(c.Flags);
            w.Write(c.Rooms.Length);
            foreach (RoomInfoShort room in c.Rooms)
            {
                w.Write(room.RoomNumber);
                w.Write(room.Addr);
                w.Write(room.Ports.Length);
                foreach (ushort port in room.Ports)
                    w.Write(port);
                w.WriteUTFString(room.Country);
                w.Write(room.Flags);
            }
            w.Write(c.Affiliates.Length);
            foreach (int affiliate in c.Affiliates)
                w.Write(affiliate);
        }

        public static void WriteTournamentPlayer(this BinaryWriter w, TournamentPlayer p)
        {
            p.PlayerInfoMini.Serialize(w);
            w.WriteUTFString(p.Flag);
            w.Write(p.VIP);
            w.Write(p.StatusEmoticon);
            w.WriteTournamentPlayerServer(p);
        }

        public static void WriteTournamentPlayerServer(this BinaryWriter w, TournamentPlayer p)
        {
            w.Write((int)p.Status);
            w.Write(p.TableNumber);
            w.Write(p.Stack);
            w.Write(p.PlaceFinished);
        }

        public static void WriteChat(this BinaryWriter w, TicketChat c)
        {
            w.Write(c.SourceRID);
            w.Write(c.SourceID);
            w.WriteUTFString(c.SourceNick);
            w.WriteUTFString(c.SourceLeague);
            w.Write(c.SourceType);
            w.Write(c.SourceLID);
            w.Write(c.SourceAdmin);
            w.Write(c.SourceAdminGroup);
            w.Write(c.SourceTimezone);
            w.WriteUTFString(c.Text);
            w.Write(c.Time);
            w.Write(c.Timestamp);
            w.Write(c.TargetID);
            w.Write(c.TargetLeagueNumber);
            w.WriteUTFString(c.TargetNick);
        }

        public static void WriteCards(this BinaryWriter w, CardsLine32 c)
        {
            w.Write(c.Cards.Count);
            foreach (int card in c.Cards)
                w.Write(card);
        }

        public static void Write(this BinaryWriter w, BitArray128 bits)
        {
            foreach (uint word in bits.Words)
                w.Write(word);
        }

        public static ConnectionConfig ReadConnectionConfig(this BinaryReader r)
        {
            return new ConnectionConfig
            {
                ServerHostServerAddrConnectedByClient = r.ReadUInt32(),
                ServerHostServerPortConnectedByClient = r.ReadUInt16(),
                AccessID = r.ReadInt32(),
                AccessRID = r.ReadInt32(),
                AccessOldRID = r.ReadInt32(),
                AccessSID = r.ReadUTFString(),
                AccessLogin = r.ReadUTFString(),
                AccessPassword = r.ReadUTFString(),
                AccessAffiliateID = r.ReadUTFString(),
                AccessRoomNumber = r.ReadUInt32(),
                AccessLID = r.ReadInt32(),
                AccessLanguage = r.ReadUTFString()
            };
        }
    }
}

/*
 * Tests how the client reads server frames: byte-level buffering in MessageQueue, then dispatch by
 * connections whose handlers are registered without a socket. The same lobby frames are delivered
 * plain, zlib-compressed and packed in a mass update, and the tests check that they reach the
 * shared singleton managers. Envelopes whose size fields disagree must deliver nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Xunit;

public class ProtocolTests
{
    private static byte[] Bytes(Action<BinaryWriter> write)
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            write(writer);
            writer.Flush();
            return stream.ToArray();
        }
    }

    [Fact]
    public void QueueReleasesWholeFramesOnlyWhenAllTheirBytesArrived()
    {
        // A frame is ready only once all its bytes are present. Five bytes of the first frame are
        // not enough, and after it is skipped the three leftover bytes of the second are not
        // enough either.
        byte[] first = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_PING, 7, 2);
        byte[] second = ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_REGISTRATION_END);
        var queue = new MessageQueue();

        queue.Enqueue(first[..5]);
        Assert.False(queue.IsMessageReady());
        queue.Enqueue(first[5..]);
        queue.Enqueue(second[..3]);
        Assert.True(queue.IsMessageReady());
        Assert.Equal(first, queue.Buffer.Buffer[..first.Length]);

        queue.Buffer.Skip(first.Length);
        Assert.False(queue.IsMessageReady());
        queue.Enqueue(second[3..]);
        Assert.True(queue.IsMessageReady());
        Assert.Equal(second, queue.Buffer.Buffer);
        queue.Buffer.Skip(second.Length);
        Assert.Equal(0, queue.Buffer.Length);
    }

    // The handlers a connection registers when it opens, without its socket.
    private static T Registered<T>(T connection) where T : Connection
    {
        // The handler table is filled by a non-public method, which is called by reflection so
        // HandleMessage can dispatch without a connection being opened.
        typeof(Connection).GetMethod("InitializeMessageHandlers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connection, null);
        return connection;
    }

    private static VirtualLobbyConnection Lobby() => Registered(new VirtualLobbyConnection(new ConnectionConfig(), "127.0.0.1", new List<ushort>()));

    private static byte[] Frame(Messages.MessageType type, Action<BinaryWriter> body)
    {
        // The layout is a 4-byte length of the whole frame, a 4-byte type and then the body. The
        // length is written as 0 and patched afterwards, so an 8-byte body gives 16.
        byte[] frame = Bytes(w => { w.Write(0); w.Write((int)type); body(w); });
        BitConverter.GetBytes(frame.Length).CopyTo(frame, 0);
        return frame;
    }

    private static byte[] Compressed(byte[] raw, int checkSize)
    {
        using var packed = new MemoryStream();
        using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal))
            zlib.Write(raw);
        byte[] data = packed.ToArray();
        // The body is the raw length, the packed length, a check size and the zlib bytes. A
        // checkSize of -1 copies the packed length, and any other value makes the two sizes
        // disagree.
        return Frame(Messages.MessageType.IGM_COMPRESSED_MESSAGE, w => { w.Write(raw.Length); w.Write(data.Length); w.Write(checkSize < 0 ? data.Length : checkSize); w.Write(data); });
    }

    private static byte[] MassUpdate(byte[][] frames, int sizeDelta) =>
        Frame(Messages.MessageType.IGM_MASSUPDATE, w =>
        {
            w.Write(frames.Length);
            // Each inner frame is preceded by its length and a second copy of it. A sizeDelta of 1
            // makes the copies disagree.
            foreach (byte[] frame in frames) { w.Write(frame.Length); w.Write(frame.Length + sizeDelta); w.Write(frame); }
        });

    // What the lobby hears after login: the hero's PLAYER, GAME_TOKENS, the stakes summary and the
    // auto stakes (big game-logic message), the tournament list and the hero's sign-ups; n keeps each case's values apart.
    private static byte[][] LobbyFrames(int n) => new[]
    {
        Frame(Messages.MessageType.IGM_PLAYER, w =>
        {
            w.Write(1); w.Write(700 + n); w.Write(0); w.WriteUTFString("hero" + n); w.WriteUTFString(""); w.Write(0); w.Write(0);
            w.Write(0); w.Write(0); w.Write(1); w.WriteUTFString("pl"); w.Write(0u); w.Write(0);
            w.Write(5000L + n); w.Write(0L); w.Write(0L); w.Write(0); w.Write(0);
        }),
        Frame(Messages.MessageType.IGM_GAME_TOKENS, w => { w.Write(2); w.WriteUTFString("gift_points"); w.Write(30 + n); w.WriteUTFString("poker_ticket_bronze_arena"); w.Write(n); }),
        ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_GAME_LOGIC_MESSAGE, "tables_summary",
            "{\"cash\":[{\"table_size\":6,\"summary\":[{\"sb\":50,\"lb\":100,\"players_count\":" + n + ",\"stakes_id\":" + (900 + n) + ",\"category\":\"low\"}]}]}"),
        Frame(Messages.MessageType.IGM_GAME_LOGIC_BIG_MESSAGE, w =>
        {
            w.WriteUTFString("auto_stakes");
            byte[] json = System.Text.Encoding.UTF8.GetBytes("{\"cash\":[{\"tables_count\":1,\"stakes_id\":" + (900 + n) + "}]}");
            w.Write(json.Length); w.Write(json);
        }),
        Frame(Messages.MessageType.IGM_TOURNAMENTS, w =>
        {
            w.Write(1);
            w.Write(800 + n); w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.WriteUTFString("Sunday"); w.WriteUTFString(""); w.Write(0);
            w.Write((byte)1); w.WriteUTFString("GC");
            // Only the first two fees are set, and the tournament's BuyIn is asserted as their
            // sum, 100 + 10 = 110.
            foreach (ulong fee in new ulong[] { 100, 10, 0, 0, 0 }) w.Write(fee);
            w.Write(0);
            for (int i = 0; i < 7; i++) w.Write(0L);
            for (int i = 0; i < 7; i++) w.Write(0);
            w.Write(0u); w.Write(0); w.Write(0);
        }),
        Frame(Messages.MessageType.IGM_TOURNAMENTS_SIGNED, w => { w.Write(1); w.Write(800 + n); })
    };

    private static void Deliver(string envelope, byte[][] frames, Connection connection)
    {
        byte[] all = frames.SelectMany(f => f).ToArray();
        if (envelope == "plain")
        {
            for (int offset = 0; offset < all.Length;)
                offset += connection.HandleMessage(all[offset..]);
            return;
        }
        connection.HandleMessage(envelope switch
        {
            "compressed" => Compressed(all, -1),
            "compressed, size check differs" => Compressed(all, 1),
            "mass update" => MassUpdate(frames, 0),
            _ => MassUpdate(frames, 1)
        });
    }

    [Theory]
    [InlineData("plain", 1)]
    [InlineData("compressed", 2)]
    [InlineData("mass update", 3)]
    public void LobbyMessagesReachTheirManagersInEveryEnvelope(string envelope, int n)
    {
        AppLifeCycle.IsAppClosed = false;
        // The player id is set to the hero's id, 700+n, so that the money asserted below is read
        // from the hero's own money.
        Singleton<PlayerManager>.Instance.OurPlayerID.Value = 700 + n;

        Deliver(envelope, LobbyFrames(n), Lobby());

        PlayerManager players = Singleton<PlayerManager>.Instance;
        // The asserts show 5000+n as the game chips, and the gift_points count, 30+n, as the gold.
        Assert.Equal(("hero" + n, 5000L + n, 30 + n), (players.GetPlayer(700 + n)?.Info.Nick, players.OurPlayerInfoMoney.Gamechips.Value, players.OurPlayerInfoMoney.Gold.Value));
        DashboardModelsContainer models = Singleton<DashboardModelsContainer>.Instance;
        Assert.Equal(n, models.PlayModel.GetArenaButtonModel("bronze").TicketsCount);
        Assert.Equal((n, StakeGroup.LOW), (models.TablesSummaryModel.StakesConfigs[900 + n].PlayersCount, models.TablesSummaryModel.StakesConfigs[900 + n].StakeGroup));
        // The entry under key 1 holds the stakes id sent in auto_stakes.
        Assert.Equal(900 + n, models.TablesSummaryModel.AutoStakes[1]);
        TournamentData tournament = Singleton<TournamentsManager>.Instance.GetTournamentData(800 + n);
        Assert.Equal(("Sunday", 110u, true), (tournament?.Name, tournament?.BuyIn ?? 0, tournament?.Registered ?? false));
    }

    [Theory]
    [InlineData("compressed, size check differs", 4)]
    [InlineData("mass update, size copy differs", 5)]
    public void EnvelopeWhoseSizesDisagreeDeliversNothing(string envelope, int n)
    {
        AppLifeCycle.IsAppClosed = false;

        Deliver(envelope, LobbyFrames(n), Lobby());

        Assert.Null(Singleton<PlayerManager>.Instance.GetPlayer(700 + n));
        Assert.Null(Singleton<TournamentsManager>.Instance.GetTournamentData(800 + n));
    }

    [Fact]
    public void TableMessagesReachTheTableLogic()
    {
        AppLifeCycle.IsAppClosed = false;
        var table = Registered(new TableConnection(new ConnectionConfig(), new TableConfig(), "127.0.0.1", new List<ushort>()));
        table.GameTableLogic.SetGameTableModel(new GameTableModel { BuyInWindowModel = new BuyInWindowModel() });
        var config = new TableConfig { PlayerStructurePlayers = 6, MoneyStructureSb = 50, MoneyStructureLb = 100 };
        config.Server.GID = "G7";

        // The serialised table carries GID "G7" and blinds 50/100, which come back as the table
        // GID and a big blind of 100.
        table.HandleMessage(ConnectionMessageSerializer.SerializeMessage(Messages.MessageType.IGM_TABLE, config));
        table.HandleMessage(Frame(Messages.MessageType.IGM_GAME_STATUS, w =>
        {
            w.Write(-1); w.Write(0UL); w.Write(10);
            // Ten slot records follow, each a long and an unsigned long. Only slot 2's long is
            // set, and it reads back as that slot's money, 4200.
            for (int i = 0; i < 10; i++) { w.Write(i == 2 ? 4200L : 0L); w.Write(0UL); }
        }));

        Assert.Equal(("G7", 100L, 4200L), (table.GameTableLogic.TableGID, table.GameTableLogic.BigBlind, table.GameTableLogic.GetPlayerSlotLogic(2).Money));
    }
}

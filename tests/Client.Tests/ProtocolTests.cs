using System;
using System.Collections.Generic;
using System.IO;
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

    private static BinaryReader Reader(byte[] bytes)
    {
        return new BinaryReader(new MemoryStream(bytes));
    }

    [Fact]
    public void AccessMessageIsFramedLittleEndianAndCarriesTheConnectionConfig()
    {
        var config = new ConnectionConfig
        {
            ServerHostServerAddrConnectedByClient = 0x0100007F,
            ServerHostServerPortConnectedByClient = 4001,
            AccessLogin = "Łukasz",
            AccessPassword = null,
            AccessAffiliateID = "7",
            AccessRoomNumber = 12,
            AccessLID = 1,
            AccessLanguage = "en"
        };

        byte[] message = ConnectionMessageSerializer.SerializeMessage<ConnectionConfig, byte, TableConfig>(
            Messages.MessageType.IGM_ACCESS, config, 0, new TableConfig());

        Assert.Equal(message.Length, message.ReadInt(0));
        Assert.Equal(new byte[] { 12, 0, 0, 0 }, message[4..8]);
        var reader = Reader(message);
        reader.ReadBytes(8);
        var read = new ConnectionConfig();
        read.Deserialize(reader);
        Assert.Equal(("Łukasz", "", "7", 12u, (ushort)4001), (read.AccessLogin, read.AccessPassword, read.AccessAffiliateID, read.AccessRoomNumber, read.ServerHostServerPortConnectedByClient));
        Assert.Equal(0, reader.ReadByte());
        new TableConfig().Deserialize(reader);
        Assert.Equal(message.Length, reader.BaseStream.Position);
    }

    public static IEnumerable<object[]> WrittenAndReadStructures()
    {
        var table = new TableConfig { TableName = "Table 1", MoneyStructureSb = 50, MoneyStructureLb = 100, PlayerStructurePlayers = 6 };
        table.Server.GID = "G1";
        table.Server.PlayersID.AddRange(new[] { 3, 9 });
        table.TableParams[4] = true;
        var cards = new CardsLine32();
        cards.Cards.AddRange(new[] { 12, 51 });
        yield return new object[] { new ConnectionConfig { AccessID = 5, AccessSID = "s1d", AccessLogin = "hero" } };
        yield return new object[] { table };
        yield return new object[] { cards };
    }

    [Theory]
    [MemberData(nameof(WrittenAndReadStructures))]
    public void StructureReadsBackExactlyWhatItWrites(NetStructure structure)
    {
        byte[] written = Bytes(structure.Serialize);
        var reader = Reader(written);
        var read = (NetStructure)Activator.CreateInstance(structure.GetType());
        read.Deserialize(reader);

        Assert.Equal(written.Length, reader.BaseStream.Position);
        Assert.Equal(written, Bytes(read.Serialize));
    }

    [Fact]
    public void QueueReleasesWholeFramesOnlyWhenAllTheirBytesArrived()
    {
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

    [Fact]
    public void GameBodyFillsSlotsButtonsAndMoney()
    {
        byte[] body = Bytes(w =>
        {
            w.Write(0); w.Write((int)GameInterface.GameModeType.GAME); w.Write(0b101u); w.Write(0b100u);
            w.Write(3);
            for (int i = 0; i < 3; i++)
            {
                w.Write(i == 2 ? 42 : 0); w.WriteUTFString(i == 2 ? "hero" : ""); w.WriteUTFString("");
                w.Write((int)(i == 2 ? SeatStatusType.PlayerActive : SeatStatusType.Empty));
            }
            w.Write(1u << 5); w.Write(1); w.Write(1u << 27);
            w.Write(2); w.Write(1234567UL); w.Write(3); w.Write(0L); w.Write(0UL); w.Write(0L); w.Write(0UL); w.Write(900L); w.Write(15UL);
        });
        var game = new GameInterface();
        game.Deserialize(Reader(body));

        Assert.Equal(("hero", SeatStatusType.PlayerActive, 1), (game.Config.Slots[2].Nick, game.Config.SeatsStatus[2], game.Config.PlayersTakePartInGame.GetSetBitCount()));
        Assert.Equal(0, game.Config.Slots[9].ID);
        Assert.True(game.Query.MiscButtons[5] && game.Query.PlayersButtons[0][27] && !game.Query.PlayersButtons[1][27]);
        Assert.Equal((2, 900L, 15UL), (game.Status.SideToMove, game.Status.Money[2], game.Status.TimeSlots[2]));
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(11)]
    public void GameStatusRejectsASlotCountOutsideTheTable(int count)
    {
        byte[] body = Bytes(w => { w.Write(0); w.Write(0UL); w.Write(count); });
        Assert.Throws<InvalidDataException>(() => new GameInterfaceStatus().Deserialize(Reader(body)));
    }

    [Fact]
    public void PlayerBodyCarriesInfoMoneyAndResults()
    {
        byte[] playerBody = Bytes(w =>
        {
            w.Write(1); w.Write(42); w.Write(0); w.WriteUTFString("hero"); w.WriteUTFString(""); w.Write(0); w.Write(0);
            w.Write(0); w.Write(0); w.Write(1); w.WriteUTFString("pl"); w.Write(0u); w.Write(0);
            w.Write(5000L); w.Write(700L); w.Write(200L);
            w.Write(0); w.Write(PlayerResultsPoker.EPOKER_STAKES_HIGH);
        });
        var player = new Player();
        var reader = Reader(playerBody);
        player.Deserialize(reader);

        Assert.Equal((42, "hero", 5000L, 700L), (player.Info.ID, player.Info.Nick, player.Money.Money, player.Money.MoneyWon));
        Assert.True(player.IsNewUser());
        Assert.True(player.IsPro());
        Assert.Equal(playerBody.Length, reader.BaseStream.Position);
    }
}

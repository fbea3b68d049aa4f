/*
 * Reads a table chat message: the sender's 64-bit player id, then the UTF text.
 */
using System.IO;

public class MessageChatMessageHandler : TableConnectionMessageHandler
{
    public MessageChatMessageHandler(TableConnection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);
        ulong playerId = reader.ReadUInt64();
        string message = reader.ReadUTFString();
    }
}

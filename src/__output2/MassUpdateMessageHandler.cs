/*
 * Unpacks a batch message that carries several complete messages and passes each one back to the
 * connection's own dispatch.
 */
using System.IO;

public class MassUpdateMessageHandler : MessageHandler
{
    public MassUpdateMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);
        int data_size = reader.ReadInt32();

        int status;
        status = 0;
        // data_size acts as a count of embedded messages, and each message is framed by its length
        // written twice.
        while (status < data_size) {
            int message_size = reader.ReadInt32();
	        int message_size_copy = reader.ReadInt32();

            // If the two length copies differ, the rest of the batch is dropped, including any
            // later messages.
            if (message_size_copy != message_size)
                return;

            byte[] messageData = reader.ReadBytes(message_size);

            _connection.HandleMessage(messageData);
            status += 1;
        }
    }
}

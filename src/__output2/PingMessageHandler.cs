/*
 * Answers a ping by sending it back with the hop count reduced by one, as long as the count is
 * above 1.
 */
using System.IO;

public class PingMessageHandler : MessageHandler
{
    public PingMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
	    int messageId = reader.ReadInt32();
	    int count = reader.ReadInt32();
	    // For example, count 3 is answered with 2, and a count of 1 or less gets no reply.
	    if(count > 1)
	        _connection.SendPingMessage(messageId, count - 1); // answer
	}
}

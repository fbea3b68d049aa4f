/*
 * Reads the reject reason. Only when a ConnectionReject listener is set does it pass the reason on
 * and close the connection; otherwise the message has no effect.
 */
using System.IO;

public class ConnectionRejectMessageHandler : MessageHandler
{
	public ConnectionRejectMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		var reason = reader.ReadUTFString();
		if (_connection.ConnectionReject != null)
		{
			_connection.ConnectionReject(reason);
			_connection.Close();
		}
	}
}

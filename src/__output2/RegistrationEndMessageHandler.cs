/*
 * Marks the end of registration by raising the connection's ConnectionLogicRegistered callback, if
 * one is set.
 */
using System.IO;

public class RegistrationEndMessageHandler : MessageHandler
{
    public RegistrationEndMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);

	    if(_connection.ConnectionLogicRegistered != null)
	        _connection.ConnectionLogicRegistered();
	}
}

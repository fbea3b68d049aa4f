/*
 * Reads a reconnection ticket, marks it to keep the table limit, and asks the connection manager
 * to connect to that table, passing false as the second argument.
 */
using System.IO;
using UnityEngine;

public class FastConnectMessageHandler : MessageHandler
{
	public FastConnectMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		var ticketReconnection = new TicketReconnection();
		ticketReconnection.Deserialize(reader);
		ticketReconnection.KeepTableLimit = true;

		ConnectionManager.Instance.ConnectToTable(ticketReconnection, false);
	}
}

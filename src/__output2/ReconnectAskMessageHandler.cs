/*
 * Reads a count-prefixed list of reconnection tickets and hands them to ConnectionManager to
 * reconnect to tables.
 */
using System.Collections.Generic;
using System.IO;

public class ReconnectAskMessageHandler : MessageHandler
{
    public ReconnectAskMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);

        int ticketsCount = reader.ReadInt32();

        List<TicketReconnection> ticketsList = new List<TicketReconnection>();
        for (int i = 0; i < ticketsCount; i++)
        {
            TicketReconnection ticket = new TicketReconnection();
            ticket.Deserialize(reader);
            // Every ticket is flagged KeepTableLimit, and then the whole list goes to
            // ConnectionManager in one call.
            ticket.KeepTableLimit = true;
            ticketsList.Add(ticket);
        }

        Singleton<ConnectionManager>.Instance.ReconnectToTables(ticketsList);
    }
}

/*
 * Reads a TableConfigServer followed by its TableConfigServerDetails and applies both to the
 * table's GameTableLogic.
 */
using System.IO;

public class TableServerMessageHandler : TableConnectionMessageHandler
{
	public TableServerMessageHandler(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TableConfigServer tableConfigServer = new TableConfigServer();
		tableConfigServer.Deserialize(reader);
		TableConfigServerDetails tableConfigServerDetails = new TableConfigServerDetails();
		// The details follow the server config in the stream, so these two reads must stay in this
		// order.
		tableConfigServerDetails.Deserialize(reader);
		GameTableLogic.UpdateFromTableConfigServer(tableConfigServer);
		GameTableLogic.UpdateFromTableConfigServerDetails(tableConfigServerDetails);
	}
}

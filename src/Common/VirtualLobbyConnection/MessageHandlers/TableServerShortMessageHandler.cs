/*
 * Applies only a TableConfigServer to the table's GameTableLogic and, unlike
 * TableServerMessageHandler, reads no server details.
 */
using System.IO;

public class TableServerShortMessageHandler : TableConnectionMessageHandler
{
	public TableServerShortMessageHandler(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TableConfigServer tableConfigServer = new TableConfigServer();
		tableConfigServer.Deserialize(reader);
		GameTableLogic.UpdateFromTableConfigServer(tableConfigServer);
	}
}

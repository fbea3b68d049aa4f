/*
 * After the base handler runs, looks up the table by the ID in the body and removes its config
 * from the TableManager. An unknown ID is ignored.
 */
using System.IO;

// Body: int32 table ID.
public class VirtualLobbyTableRemoveMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTableRemoveMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TableConfig tableConfig = Singleton<TableManager>.Instance.GetTableConfig(reader.ReadInt32());
		if (tableConfig != null)
		{
			Singleton<TableManager>.Instance.RemoveTableConfig(tableConfig);
		}
	}
}

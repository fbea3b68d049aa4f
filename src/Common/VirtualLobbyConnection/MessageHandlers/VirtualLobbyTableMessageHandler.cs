/*
 * Calls the base handler first, then reads one TableConfig from the rest of the message and adds
 * it to the TableManager.
 */
using System.IO;

public class VirtualLobbyTableMessageHandler : VirtualLobbyMessageHandler
{
	public VirtualLobbyTableMessageHandler(VirtualLobbyConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TableConfig tableConfig = new TableConfig();
		tableConfig.Deserialize(reader);
		Singleton<TableManager>.Instance.AddTableConfig(tableConfig);
	}
}

/*
 * Applies a full TableConfig, including its server details, to this table's GameTableLogic, then
 * registers the config with TableManager.
 */
using System.IO;

public class TableMessageHandler : TableConnectionMessageHandler
{
	public TableMessageHandler(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TableConfig tableConfig = new TableConfig();
		tableConfig.Deserialize(reader);
		GameTableLogic.UpdateFromTableConfig(tableConfig);
		GameTableLogic.UpdateFromTableConfigServerDetails(tableConfig.ServerDetails);
		Singleton<TableManager>.Instance.AddTableConfig(tableConfig);
	}
}

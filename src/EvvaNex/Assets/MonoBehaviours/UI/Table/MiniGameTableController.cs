/// <summary>
/// Sets the table manager's current table GID to the given one and sends an analytics change-table
/// event tagged "mini_table".
/// </summary>
public class MiniGameTableController<TModel> : Controller<TModel>
where TModel : Model
{
	public void SwitchCurrentTable(string tableGID)
	{
		Singleton<TableManager>.Instance.CurrentTableGID = tableGID;
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateChangeTableEvent("mini_table"));
	}
}

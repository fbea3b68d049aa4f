/// <summary>
/// Sends a close-table analytics event for the current table, tagged "close_all_table_window" with
/// a true flag, then disconnects from every table.
/// </summary>
public class CloseAllTableWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void CloseAllTables()
    {
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateCloseTableEvent(Singleton<TableManager>.Instance.TableIDFromTableGID(Singleton<TableManager>.Instance.CurrentTableGID), "close_all_table_window", true));
        Singleton<ConnectionManager>.Instance.DisconnectFromAllTables();
    }
}

/// <summary>
/// Sends a "close_table" analytics event for the model's table with a false flag, then disconnects
/// from that one table by its GID.
/// </summary>
public class CloseTableWindowController<TModel> : Controller<TModel> where TModel : CloseTableWindowModel
{
    public void CloseTable()
    {
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateCloseTableEvent(Singleton<TableManager>.Instance.TableIDFromTableGID(Model.TableGID), "close_table", false));
        Singleton<ConnectionManager>.Instance.DisconnectFromTable(Model.TableGID);
    }
}

/// <summary>
/// Closes the shop. If any table connection is open, it returns to the tables view in the current
/// table's window context; otherwise it returns to the dashboard.
/// </summary>
public class ShopController<TModel> : Controller<TModel> where TModel : ShopModel
{
    public void CloseShop()
    {
        if (Singleton<ConnectionManager>.Instance.TableConnections.Count > 0)
        {
            Singleton<ViewsManager>.Instance.ShowTables();
            Singleton<WindowsManager>.Instance.SwitchContext(Singleton<TableManager>.Instance.CurrentTableGID);
        }
        else
        {
            Singleton<ViewsManager>.Instance.ShowDashboard();
        }
    }
}

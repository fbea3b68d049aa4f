/// <summary>
/// Which main view is shown: none, dashboard, game or shop.
/// </summary>
public enum DashboardViewType
{
    NONE,
    DASHBOARD,
    GAME,
    SHOP
}

/// <summary>
/// Searches all child DashboardViews, inactive ones included, hides each view whose Type differs
/// and activates the match through Activate.
/// </summary>
public class DashboardViewsManager : Singleton<DashboardViewsManager>
{
    public void SwitchToView(DashboardViewType type)
    {
        DashboardView target = null;
        foreach (DashboardView view in GetComponentsInChildren<DashboardView>(true))
        {
            if (view.Type == type)
                target = view;
            else
                view.gameObject.SetActive(false);
        }
        if (target != null)
            target.Activate();
    }
}

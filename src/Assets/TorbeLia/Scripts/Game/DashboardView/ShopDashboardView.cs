/*
 * Builds the shop UI from a prefab under this view with a fresh ShopModel. On each activation it
 * asks the shop service for the grind case and opens the shop type the service says to show.
 */
using UnityEngine;

public class ShopDashboardView : DashboardView
{
    [SerializeField]
    private GameObject _shopPrefab;

    private ShopView _view;

    public override DashboardViewType Type
    {
        get { return DashboardViewType.SHOP; }
    }

    protected void Awake()
    {
        // Passing false keeps the prefab's local layout instead of its world position when it is
        // parented here.
        GameObject dashboard = Instantiate(_shopPrefab, transform, false);

        _view = dashboard.GetComponent<ShopView>();

        var model = new ShopModel();
        _view.Model = model;
    }

    public override void Activate()
    {
        base.Activate();
        Singleton<ShopService>.Instance.GetGrindCase();
        _view.Model.ActiveShopType.Value = Singleton<ShopService>.Instance.ShopTypeToOpen;
        }
}

/*
 * Shows a context special offer built from a ShopTileModel. Bind draws the item data and listens
 * for later changes, wires the buy button to the tile controller, and sends a show-offer analytics
 * event. Unbind removes both listeners.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SpecialOfferWindowView : View<ShopTileModel, ShopTileController<ShopTileModel>>
{
    [SerializeField]
    private ShopTilePrizePanel _prizePanel;
    [SerializeField]
    private GameObject _badgePercent;
    [SerializeField]
    private Text _percent;
    [SerializeField]
    private GameObject _badgeBestseller;
    [SerializeField]
    private GameObject _badgeMostPopular;
    [SerializeField]
    private GradientButtonInstantiator _buyButton;
    [SerializeField]
    private BonusPoints _vipPoints;

    protected override void Bind()
    {
        base.Bind();

        Model.ItemData.AddListener(UpdateItemData, true);
        _buyButton.OnImmediateClick.AddListener(BuyItem);

        // The analytics code is built as tier_, item number, then gc or gold, so item 3 of
        // gamechips gives tier_3_gc. Any type other than GAMECHIPS counts as gold.
        string itemTypeForAnalytics = Model.ItemData.Value.ItemType == MenuButtonType.GAMECHIPS ? "gc" : "gold";
        string itemCodeForAnalytics = "tier_" + Model.ItemData.Value.ItemNo + "_" + itemTypeForAnalytics;

        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFShop>.Instance.CreateShowContextOfferEvent(itemCodeForAnalytics));
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.ItemData.RemoveAllListeners(this);
        _buyButton.OnImmediateClick.RemoveAllListeners();
    }

    private void BuyItem() 
    {
        // The source tag marks purchases made from this offer, as distinct from shop tiles.
        Controller.BuyItem("context_offer");
    }

    private void UpdateItemData(ShopItemData itemData)
    {
        if (itemData != null)
        {
            _vipPoints.SetValue(itemData.VipPoints);
            // The VIP points badge appears only when the offer grants points.
            _vipPoints.gameObject.SetActive(itemData.VipPoints > 0);

            _buyButton.SetRightPanelIDS(itemData.PriceWithCaurrency);

            _prizePanel.UpdatePrizeData(itemData, Model.IsPromo);

            _percent.text = "+" + itemData.BonusPercent + "%";
            _badgePercent.SetActive(itemData.BonusPercent > 0);

            // Mark picks at most one badge: best shows the bestseller badge and popular shows the
            // most-popular one.
            _badgeBestseller.SetActive(itemData.Mark == "best");
            _badgeMostPopular.SetActive(itemData.Mark == "popular");
        }
    }
}

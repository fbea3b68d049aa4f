/*
 * Draws one regular shop tile from its model and redraws it whenever the item data changes. A NONE
 * item type turns the tile into a dimmed locked placeholder with no prize panel or buy button.
 * Otherwise the tile shows price, VIP points, prizes and badges. The buy button hands off to the
 * tile controller with the shop_tile source.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ShopWindowTileView : View<ShopTileModel, ShopTileController<ShopTileModel>>
{
    [SerializeField]
    private Image _background;
    [SerializeField]
    private Image _promoBackground;
    [SerializeField]
    private ShopTilePrizePanel _prizePanel;
    [SerializeField]
    private Image _badgePercent;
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
    [SerializeField]
    private Image _locked;

    protected override void Bind()
    {
        base.Bind();

        Model.ItemData.AddListener(UpdateItemData, true);
        _buyButton.OnImmediateClick.AddListener(BuyItem);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.ItemData.RemoveAllListeners(this);
        _buyButton.OnImmediateClick.RemoveAllListeners();
    }

    private void BuyItem()
    {
        Controller.BuyItem("shop_tile");
    }

    private void UpdateItemData(ShopItemData itemData)
    {
        if (itemData != null)
        {
            // NONE marks an unavailable slot, so the prize panel and buy button are hidden and the
            // lock icon is shown.
            bool itemLocked = itemData.ItemType == MenuButtonType.NONE;

            _prizePanel.gameObject.SetActive(!itemLocked);
            _buyButton.gameObject.SetActive(!itemLocked);

            
            // Locked tiles keep their colour at half opacity instead of full.
            _background.color = UpdateColorAlpha(_background.color, itemLocked ? 0.5f : 1);

            _vipPoints.SetValue(itemData.VipPoints);
            _vipPoints.gameObject.SetActive(itemData.VipPoints > 0);

            _buyButton.SetRightPanelIDS(itemData.PriceWithCaurrency);

            _prizePanel.UpdatePrizeData(itemData, Model.IsPromo);

            _locked.gameObject.SetActive(itemLocked);

            SetBadge(itemData);
        }
    }

    private void SetBadge(ShopItemData itemData)
    {
        if (itemData.BonusPercent > 0)
        {
            _percent.text = "+" + itemData.BonusPercent + "%";
            // A zero-duration fade sets the badge alpha at once, so it stays in the layout and is
            // only made visible or invisible.
            _badgePercent.DOFade(1, 0);
        }
        else
        {
            _percent.text = string.Empty;
            _badgePercent.DOFade(0, 0);
        }
       
        _badgeBestseller.SetActive(itemData.Mark =="best");
        _badgeMostPopular.SetActive(itemData.Mark == "popular");

        // The highlighted background shows only for best or popular items.
        _promoBackground.DOFade(itemData.Mark == "popular" || itemData.Mark == "best" ? 1 : 0, 0);
    }

    private Color UpdateColorAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}

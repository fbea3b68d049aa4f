/*
 * Draws a treasure-chest tile and redraws it when the item data changes. The buy button calls the
 * controller with the grind_case source. The controller also tags the purchase grind_case because
 * the model is a chest model.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TreasureChestShopTileView : View<TreasureChestShopTileModel, ShopTileController<TreasureChestShopTileModel>>
{
    [SerializeField]
    private Sprite _activeBackgroundSprite;
    [SerializeField]
    private Sprite _caseSprite;

    [SerializeField]
    private Image _background;
    [SerializeField]
    private Image _caseIcon;

    [SerializeField]
    private Image _badgePercent;
    [SerializeField]
    private Text _percent;

    [SerializeField]
    private Text _prize;

    [SerializeField]
    private GradientButtonInstantiator _buyButton;
    [SerializeField]
    private BonusPoints _vipPoints;
    [SerializeField]
    private GameObject _prizePanel;
    [SerializeField]
    private GameObject _descriptionPanel;

    protected override void Bind()
    {
        base.Bind();

        _buyButton.OnImmediateClick.AddListener(BuyItem);

        Model.ItemData.AddListener(UpdateItemData, true);
    }

    protected override void Unbind()
    {
        base.Unbind();

        _buyButton.OnImmediateClick.RemoveAllListeners();
    }

    private void BuyItem()
    {
        Controller.BuyItem("grind_case");
    }

    private void UpdateItemData(ShopItemData itemData)
    {
        // NONE means the chest is unavailable: the panels and buy button are hidden and the
        // background is dimmed to half opacity.
        bool itemLocked = itemData.ItemType == MenuButtonType.NONE;
        
        _prizePanel.gameObject.SetActive(!itemLocked);
        _descriptionPanel.gameObject.SetActive(!itemLocked);
		_buyButton.gameObject.SetActive(!itemLocked);
		
		// Locked tiles keep whatever background and case sprites they already had; only unlocked
		// tiles switch to the active sprites.
		_background.sprite = !itemLocked ? _activeBackgroundSprite : _background.sprite;
        _background.color = UpdateColorAlpha(_background.color, itemLocked ? 0.5f : 1);
        // The locked background is drawn sliced, and the active sprite is drawn simple.
        _background.type = itemLocked ? Image.Type.Sliced : Image.Type.Simple;

        _caseIcon.sprite = !itemLocked ? _caseSprite : _caseIcon.sprite;
        _caseIcon.SetNativeSize();

        _vipPoints.SetValue(itemData.VipPoints);
        _vipPoints.gameObject.SetActive(itemData.VipPoints > 0);

        // The price goes on the button's left panel here, while the other tile views use the right
        // panel.
        _buyButton.SetLeftPanelIDS(itemData.PriceWithCaurrency);

        _percent.text = "+" + itemData.BonusPercent + "%";
        _badgePercent.gameObject.SetActive(itemData.BonusPercent > 0);

        // The prize amount comes from the model's chest amount, not from the item data's totals.
        _prize.text = Utilities.FormatMoneyDelimiter(Model.CheastAmount);
    }


    private Color UpdateColorAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}

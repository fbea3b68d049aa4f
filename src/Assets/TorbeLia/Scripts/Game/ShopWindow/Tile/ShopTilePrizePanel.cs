/*
 * Renders the prize part of a shop tile from a ShopItemData. It picks the item artwork by name
 * from a sprite list and shows the total amount with its currency icon. It adds the struck-out old
 * amount on promo tiles and one bonus prize from the VIP prizes.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class ShopTilePrizePanel : MonoBehaviour
{
    [SerializeField]
    private Image _itemImage;

    [Header("Prize")]
    [SerializeField]
    private GameObject _promoContainer;
    [SerializeField]
    private Text _oldPrizeAmount;
    [SerializeField]
    private GameObject _oldPriceLine;

    [SerializeField]
    private Image _prizeIcon;
    [SerializeField]
    private Text _prizeAmount;

    [Header("Bonus Prize")]
    [SerializeField]
    private GameObject _plusInPrize;
    [SerializeField]
    private Image _bonusImage;
    [SerializeField]
    private Text _bonusAmount;

    [SerializeField]
    private Sprite _bronzeTicketSprite;
    [SerializeField]
    private Sprite _silverTicketSprite;
    [SerializeField]
    private Sprite _goldenTicketSprite;
    [SerializeField]
    private Sprite _gamechipsIconSprite;
    [SerializeField]
    private Sprite _goldIconSprite;
    [SerializeField]
    private List<Sprite> _itemSpriteList;

    public void UpdatePrizeData(ShopItemData itemData, bool isPromo)
    {
        UpdateImage(GetImageName(itemData.ItemType, itemData.ItemNo, itemData.VipPrizes.Any(x => x.type == "gift_points")));
        UpdatePrize(itemData, isPromo);
        UpdateBonusPrize(itemData);
    }

    private void UpdateImage(string textureName)
    {
        // When no sprite in the list has that name, Find returns null and the image is left
        // without a sprite.
        _itemImage.sprite = _itemSpriteList.Find(x => x.name == textureName);
        _itemImage.SetNativeSize();
    }

    private string GetImageName(MenuButtonType itemType, int imageNo, bool vipGoldBonus)
    {
        string nameTemplate = string.Empty;

        // Names are one-based and zero-padded to two digits: gamechips item 0 with a gift_points
        // prize gives gamechips_gold_new_01, and gold item 9 gives gold_new_10. Every type other
        // than GAMECHIPS uses the gold template.
        nameTemplate += itemType == MenuButtonType.GAMECHIPS ? (vipGoldBonus ? "gamechips_gold_new_{0,0:00}" : "gamechips_new_{0,0:00}") : "gold_new_{0,0:00}";
        return string.Format(nameTemplate, imageNo + 1);
    }

    private void UpdatePrize(ShopItemData itemData, bool isPromo)
    {
        if (!isPromo)
        {
            _promoContainer.GetComponent<Fader>().FadeOut();
        }
        else
        {
            _promoContainer.GetComponent<Fader>().FadeIn();
            _oldPrizeAmount.text = Utilities.FormatMoneyDelimiter(itemData.Amount);
            // The strike-through line is sized at 15 units per character, so a five-character
            // amount gets a 75-unit line.
            _oldPriceLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _oldPrizeAmount.text.Length * 15);
        }

        _prizeAmount.text = Utilities.FormatMoneyDelimiter(itemData.TotalAmount);
        // Non-gamechips items use the gold icon, looked up by the same gift_points key as the VIP
        // prizes.
        _prizeIcon.sprite = GetPrizeIcon(itemData.ItemType == MenuButtonType.GAMECHIPS ? "gc" : "gift_points");
        _prizeIcon.SetNativeSize();
    }

    private void UpdateBonusPrize(ShopItemData itemData)
    {
        bool showPartOfView = itemData.VipPrizes.Any(x => x.value > 0);

        _bonusImage.gameObject.SetActive(showPartOfView);
        _plusInPrize.gameObject.SetActive(showPartOfView);
        _bonusAmount.gameObject.SetActive(showPartOfView);

        // There is a single bonus image and text, so with several positive prizes each pass
        // overwrites the previous one and the last positive prize in the list stays shown.
        foreach (var bonusPrize in itemData.VipPrizes.FindAll(x => x.value > 0))
        {
            _bonusImage.sprite = GetPrizeIcon(bonusPrize.type);
            _bonusImage.SetNativeSize();
            _bonusAmount.text = Utilities.FormatMoneyDelimiter(bonusPrize.value);
        }
    }

    private Sprite GetPrizeIcon(string bonusTypeName)
    {
        switch (bonusTypeName)
        {
            case "gc":
                return _gamechipsIconSprite;
            case "gift_points":
                return _goldIconSprite;
            case "bronze_ticket":
                return _bronzeTicketSprite;
            case "silver_ticket":
                return _silverTicketSprite;
            case "golden_ticket":
                return _goldenTicketSprite;             
        }

        // Unrecognised prize types return null, leaving the image without a sprite.
        return null;
    }
}

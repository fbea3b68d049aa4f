/*
 * Plain data record for one purchasable shop offer, read by the tile views, the prize panel and
 * the purchase controller.
 */
using System.Collections.Generic;

public class ShopItemData
{
    public MenuButtonType ItemType;
    public long Amount;
    public long TotalAmount;
    public float Price;
    public string PriceDesc;
    public string PriceWithCaurrency;
    public string ItemURL;
    public string Mark;
    public int ItemNo;
    public float BonusPercent;
    public string Currency;
    public int VipPoints;
    public List<VipPrize> VipPrizes;
    public string Warning;
    public int Priority;
    public string MethodName;
    public int HappyHours;
    public int MethodId;

    /// <summary>
    /// Strings start empty and VipPrizes starts as an empty list, so readers can call Count, Any or
    /// Find without null checks. ItemType NONE is the value the tile views treat as a locked tile.
    /// </summary>
    public ShopItemData()
    {
        ItemType = MenuButtonType.NONE;
        Amount = 0;
        TotalAmount = 0;
        Price = 0;
        PriceDesc = string.Empty;
        PriceWithCaurrency = string.Empty;
        ItemURL = string.Empty;
        Mark = string.Empty;
        ItemNo = 0;
        BonusPercent = 0;
        Currency = string.Empty;
        VipPoints = 0;
        VipPrizes = new List<VipPrize>();
        Warning = string.Empty;
        Priority = 0;
        MethodName = string.Empty;
        HappyHours = 0;
        MethodId = 0;
    }
}

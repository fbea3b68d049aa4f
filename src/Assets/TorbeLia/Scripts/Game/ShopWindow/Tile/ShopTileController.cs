/*
 * Starts a purchase for the tile's item. It then sends a transaction-start analytics event with
 * amounts and VIP level taken from the same item data.
 */
using System.Collections.Generic;
using System.Linq;

public class ShopTileController<TModel> : Controller<TModel> where TModel : ShopTileModel
{
    public void BuyItem(string buySource)
    {
        List<string> purchaseType = new List<string>();
        // Purchase tags accumulate: an item with VIP prizes adds bundle, and a treasure-chest
        // model adds grind_case. An item can carry both tags, or neither, which gives an empty
        // array.
        if (Model.ItemData.Value.VipPrizes.Count > 0)
        {
            purchaseType.Add("bundle");
        }
        if (Model is TreasureChestShopTileModel)
        {
            purchaseType.Add("grind_case");
        }
        Singleton<ShopService>.Instance.BuyItem(Model.ItemData.Value.ItemURL, purchaseType.ToArray());

        string itemTypeForAnalytics = Model.ItemData.Value.ItemType == MenuButtonType.GAMECHIPS ? "gc" : "gold";
        string itemCodeForAnalytics = "tier_" + Model.ItemData.Value.ItemNo + "_" + itemTypeForAnalytics;

        // The gamechips amount is the item total only for gamechips items, else 0.
        long gcAmount = Model.ItemData.Value.ItemType == MenuButtonType.GAMECHIPS ? Model.ItemData.Value.TotalAmount : 0;

        VipPrize gold = Model.ItemData.Value.VipPrizes.Find(x => x.type == "gift_points");
        // Gold items report their total. Other items report the value of the first gift_points
        // prize, or 0 when there is none.
        long goldAmount = Model.ItemData.Value.ItemType == MenuButtonType.GOLD ? Model.ItemData.Value.TotalAmount : (gold != null ? gold.value : 0);

        // The VIP level is sent one-based, the stored zero-based level plus one.
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFShop>.Instance.CreateTransactionStartEvent(itemCodeForAnalytics, gcAmount, goldAmount, Model.ItemData.Value.MethodId, buySource, Model.ItemData.Value.HappyHours, Singleton<VIPManager>.Instance.VipStatus.CurrentLevel + 1));
    }
}

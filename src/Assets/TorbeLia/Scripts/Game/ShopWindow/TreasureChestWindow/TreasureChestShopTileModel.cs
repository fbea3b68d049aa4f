/// <summary>
/// Shop tile model that adds the chest amount shown by treasure-chest tiles.
/// </summary>
public class TreasureChestShopTileModel : ShopTileModel
{
    public long CheastAmount;

    public TreasureChestShopTileModel()
    {
        ItemData.Value = new ShopItemData();
    }
}

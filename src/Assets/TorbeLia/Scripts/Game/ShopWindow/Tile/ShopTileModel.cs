/// <summary>
/// Holds one shop tile's observable item data, which starts as an empty NONE-typed item, plus a
/// promo flag.
/// </summary>
public class ShopTileModel : Model
{
    public ObservableField<ShopItemData> ItemData = new ObservableField<ShopItemData>();

    public bool IsPromo;

    public ShopTileModel()
    {
        ItemData.Value = new ShopItemData();
    }
}

/// <summary>
/// Holds the shop category being shown, as an observable value that starts at SPECIAL_OFFER.
/// </summary>
public class ShopModel : Model
{
    public enum ShopCategory
    {
        SPECIAL_OFFER,
        GAMECHIPS,
        GOLD,
        COINS
    }

    public ObservableField<ShopCategory> ActiveShopType = new ObservableField<ShopCategory>(ShopCategory.SPECIAL_OFFER);
}

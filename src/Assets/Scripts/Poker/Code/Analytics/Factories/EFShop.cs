/// <summary>
/// Builds shop events for opening the shop, showing a context offer and starting a purchase,
/// passing each argument straight through as a named parameter.
/// </summary>
public class EFShop : AnalyticsEventFactory<EFShop>
{
    protected override string Category => EventCategories.SHOP;

    public AnalyticsEvent CreateShopOpenEvent(string source, string category, string focusItem, int vipLevel)
    {
        return CreateEvent("shop_open", ("source", source), ("category", category), ("focus_item", focusItem), ("vip_level", vipLevel));
    }

    public AnalyticsEvent CreateShowContextOfferEvent(string itemCode)
    {
        return CreateEvent("show_context_offer", ("item", itemCode));
    }

    public AnalyticsEvent CreateTransactionStartEvent(string itemCode, long gcAmount, long goldAmount, int methodId, string source, int happyHours, int vipLevel)
    {
        // Both amounts and the happy-hours value are passed through unchanged.
        return CreateEvent("transaction_start", ("item", itemCode), ("gc", gcAmount), ("gold", goldAmount), ("method_id", methodId),
            ("source", source), ("happy_hours", happyHours), ("vip_level", vipLevel));
    }
}

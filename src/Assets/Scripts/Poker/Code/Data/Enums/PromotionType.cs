/// <summary>
/// Promotion presentations: event view, widget view or first-time offer.
/// </summary>
public enum PromotionType
{
    EVENT_VIEW, 
    WIDGET_VIEW, 
    FIRST_TIME_OFFER
}

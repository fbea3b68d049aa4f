/// <summary>
/// Cash grind item kinds numbered from one: CARD is 1, RING is 2 and TROPHY is 3.
/// </summary>
public enum CashGrindItemType
{
    CARD = 1,
    RING,
    TROPHY
}

/// <summary>
/// Table seat counts whose values equal the number in the name, so (int)SLOTS6 is 6; NONE is zero.
/// </summary>
public enum TableSlotCount
{
    NONE = 0,
    SLOTS2 = 2,
    SLOTS6 = 6,
    SLOTS10 = 10
}

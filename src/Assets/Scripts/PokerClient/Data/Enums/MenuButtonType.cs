/// <summary>
/// Menu button kinds, from NONE as zero through first-time offer.
/// </summary>
public enum MenuButtonType
{
    NONE,
    GAMECHIPS,
    GOLD,
    TEXAS,
    OMAHA,
    PRELIMINARY,
    ARENA,
    FIRST_TIME_OFFER
}

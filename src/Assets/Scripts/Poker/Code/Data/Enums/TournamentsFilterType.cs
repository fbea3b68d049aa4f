/// <summary>
/// Tournament list filter: none, sit-and-go only or events only.
/// </summary>
public enum TournamentsFilterType
{
    NONE,
    SIT_AND_GO,
    EVENTS
}

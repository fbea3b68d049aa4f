/// <summary>
/// Seat statuses, from empty and reserved through active, sit-out, disconnected and auto-rebuy.
/// </summary>
public enum SeatStatusType
{
    None,
    Empty,
    Reserved,
    PlayerSittingDown,
    PlayerActive,
    PlayerSitOut,
    PlayerNotPresent,
    Disconnected,
    DisconnectProtected,
    WaitForBB,
    AutoRebuy
}

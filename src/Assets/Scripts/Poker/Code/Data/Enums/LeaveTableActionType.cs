/// <summary>
/// Pending leave choice: sit out or stand up at the next hand.
/// </summary>
public enum LeaveTableActionType
{
    SIT_OUT_NEXT_HAND,
    STAND_UP_NEXT_HAND
}

/// <summary>
/// Info action kinds: rake, rake with HSM, no low hand and cancelled hand.
/// </summary>
public enum InfoActionType
{
    RAKE,
    RAKE_RAKE_HSM,
    NO_LOW_HAND,
    CANCEL_HAND
}

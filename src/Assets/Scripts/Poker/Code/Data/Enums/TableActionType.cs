/// <summary>
/// Table action kinds. Timeout sit-out is the only member.
/// </summary>
public enum TableActionType
{
    TIMEOUT_SITOUT
}

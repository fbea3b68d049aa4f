/// <summary>
/// Hand strength meter states. DISABLED is zero, so the default value means disabled.
/// </summary>
public enum HandStrengthMeterStateType
{
    DISABLED = 0,
    ACTIVE,
    NOT_ACTIVE
}

/// <summary>
/// Bonus outcome states for the hand strength meter, with separate first-time cases.
/// </summary>
public enum HandStrengthMeterBonusStatusType
{
    NONE,
    AWARDED_FIRST_TIME,
    AWARDED,
    NOT_ELIGIBLE_FIRST_TIME,
    NOT_ELIGIBLE
}

/// <summary>
/// Stake tiers in rising order: micro, low, medium and high.
/// </summary>
public enum StakeGroup
{
    MICRO, 
    LOW, 
    MEDIUM, 
    HIGH
}

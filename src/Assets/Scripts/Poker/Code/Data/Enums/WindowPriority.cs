/// <summary>
/// Window priority levels ordered from low to high, with LOW as zero.
/// </summary>
public enum WindowPriority
{
    LOW,
    NORMAL,
    HIGH
}

/// <summary>
/// Allowed scroll axes: horizontal, vertical or both together.
/// </summary>
public enum ScrollDirection
{
    HORIZONTAL,
    VERTICAL,
    BOTH
}

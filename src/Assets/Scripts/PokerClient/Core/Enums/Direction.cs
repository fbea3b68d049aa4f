/// <summary>
/// Directions with NONE as zero, then up, down, left and right.
/// </summary>
public enum Direction
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT
}

/// <summary>
/// Edge that scrolling anchors to, top or bottom; TOP is the default.
/// </summary>
public enum ScrollAnchorType
{
    TOP,
    BOTTOM
}

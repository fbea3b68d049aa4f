/// <summary>
/// Cursor styles, with DEFUALT as zero, then pointer and text.
/// </summary>
public enum CursorStyle
{
    DEFUALT,
    POINTER,
    TEXT
}

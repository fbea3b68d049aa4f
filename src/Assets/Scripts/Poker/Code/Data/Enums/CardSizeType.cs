/// <summary>
/// Card display size, either full or mini; FULL is zero and is the default.
/// </summary>
public enum CardSizeType
{
    FULL,
    MINI
}

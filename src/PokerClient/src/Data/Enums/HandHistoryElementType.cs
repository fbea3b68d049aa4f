/// <summary>
/// Hand history entry kinds, from game actions and rounds to table actions.
/// </summary>
public enum HandHistoryElementType
{
    GAME_ACTION,
    ROUND,
    INFO,
    CARDS,
    WIN,
    SETUP,
    TABLE_ACTION
}

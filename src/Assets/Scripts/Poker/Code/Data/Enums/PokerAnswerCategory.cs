/// <summary>
/// Categories of poker answers, from start and blinds through showcards and game.
/// </summary>
public enum PokerAnswerCategory
{
    NONE,
    START,
    BLINDS,
    DRAW,
    BIDDING,
    SHOWCARDS,
    GAME
}

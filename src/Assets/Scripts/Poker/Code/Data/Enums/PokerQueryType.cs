/// <summary>
/// Player decision kinds used as queries, including bets, raises, draws, shows and mucks.
/// </summary>
public enum PokerQueryType
{
    NONE,
    YES,
    NO,
    CHECK,
    CALL,
    RAISE,
    RAISE_DOUBLE,
    BRING_IN,
    COMPLETE,
    FOLD,
    DRAW,
    DEAL,
    SHOW,
    MUCK
}

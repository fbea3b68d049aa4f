/// <summary>
/// Game action kinds, including blind, ante and dead posts, with NONE last.
/// </summary>
public enum GameActionType
{
    POST_SB,
    POST_BB,
    RAISE,
    BET,
    CALL,
    CHECK,
    FOLD,
    POST_JOIN,
    POST_DEAD,
    POST_ANTE,
    RAISE_DOUBLE,
    NONE
}

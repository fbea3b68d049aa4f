/// <summary>
/// Betting rounds in deal order, from PREFLOP (zero) through SHOWDOWN.
/// </summary>
public enum RoundType
{
    PREFLOP,
    FLOP,
    TURN,
    RIVER,
    SHOWDOWN
}

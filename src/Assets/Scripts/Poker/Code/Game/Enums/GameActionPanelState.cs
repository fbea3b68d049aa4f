/// <summary>
/// Action panel states. HIDDEN is -1, which makes FOLD zero and the default.
/// </summary>
public enum GameActionPanelState
{
    HIDDEN = -1,
    FOLD,
    POSTFLOP,
    PREFLOP,
    AUTO,
    DRAW
}

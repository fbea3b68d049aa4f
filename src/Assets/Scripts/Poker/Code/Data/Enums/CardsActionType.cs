/// <summary>
/// Card actions: show, muck, deal, no-show, with NONE as the last value.
/// </summary>
public enum CardsActionType
{
    SHOW,
    MUCK,
    DEAL,
    NOSHOW,
    NONE
}

/// <summary>
/// Where a table player action came from: game, dialog, list or config.
/// </summary>
public enum TablePlayerActionSourceType
{
    GAME,
    DIALOG,
    LIST,
    CONFIG
}

/// <summary>
/// Player list panel variants: buddies, table players or table buddies.
/// </summary>
public enum PlayersPanelType
{
    BUDDIES_PANEL,
    TABLE_PLAYERS_PANEL,
    TABLE_BUDDIES_PANEL
}

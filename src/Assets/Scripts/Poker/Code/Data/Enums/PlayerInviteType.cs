/// <summary>
/// Invite kinds: to a table (zero) or to an offline player.
/// </summary>
public enum PlayerInviteType
{
    INVITE_TO_TABLE = 0,
    INVITE_OFFLINE_PLAYER
}

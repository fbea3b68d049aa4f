/// <summary>
/// Tournament rebuy/add-on actions, valued as their bits in the table's action buttons (TablePlayerActionType).
/// </summary>
public enum PlayerAction
{
    EACT_REBUY = (int)TablePlayerActionType.REBUY,
    EACT_BANKRUPTCY_REBUY = (int)TablePlayerActionType.REBUY_DOUBLE,
    EACT_ADDON = (int)TablePlayerActionType.ADDON,
    EACT_REBUY_ADDON = (int)TablePlayerActionType.REBUY_PLUS_ADDON
}

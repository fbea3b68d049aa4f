/// <summary>
/// Value bundle of table settings: leave-next-hand availability, toggle and suspension flags, the
/// chosen leave action, and rebuy and HSM availability.
/// </summary>
public struct TableSettingsData
{
    #region Variables

    public bool CanLeaveTableNextHand;
    public bool LeaveTableNextHandToggledOn;
    public bool LeaveTableNextHandSuspended;
    public LeaveTableActionType ActionType;
    public bool RebuyAvailable;
    public bool HSMAvailable;

    #endregion
}

/// <summary>
/// Setting button states: on, off, button off, suspended or disabled.
/// </summary>
public enum SettingButtonState
{
    ON,
    OFF,
    BUTTON_OFF,
    SUSPENDED,
    DISABLED
}

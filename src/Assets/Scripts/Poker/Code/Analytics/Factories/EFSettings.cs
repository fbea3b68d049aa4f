/// <summary>
/// Builds a setting_change event recording which setting key was switched and whether it is now
/// enabled.
/// </summary>
public class EFSettings : AnalyticsEventFactory<EFSettings>
{
    protected override string Category => EventCategories.SETTINGS;

    public AnalyticsEvent CreateSettingChangeEvent(string key, bool enabled)
    {
        return CreateEvent("setting_change", ("key", key), ("enabled", enabled));
    }
}

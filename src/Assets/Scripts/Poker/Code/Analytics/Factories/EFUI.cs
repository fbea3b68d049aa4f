/// <summary>
/// Builds the change_arena UI event, which has no parameters.
/// </summary>
public class EFUI : AnalyticsEventFactory<EFUI>
{
    protected override string Category => EventCategories.UI;

    public AnalyticsEvent CreateChangeArenaEvent()
    {
        return CreateEvent("change_arena");
    }
}

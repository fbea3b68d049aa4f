/*
 * Builds debug-category events for screen resolution and frame rate, and extends session setup
 * with source and referer values.
 */
using UnityEngine;

public class EFDebug : AnalyticsEventFactory<EFDebug>
{
    protected override string Category => EventCategories.DEBUG;

    public void Initialize(int playerID, int affiliateID, string localeChain, string accessSource, string timeZone, uint newUserInfo, int gameNumber, string source, string referer)
    {
        // The shared initialization runs first, and the two extra values are then attached as
        // session parameters.
        Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        SetSessionParameter("source", source);
        SetSessionParameter("referer", referer);
    }

    public AnalyticsEvent CreateResolutionEvent()
    {
        // Screen size and device model are read at the moment the event is built.
        return CreateEvent("resolution", ("width", Screen.width), ("height", Screen.height), ("device", SystemInfo.deviceModel));
    }

    public AnalyticsEvent CreatePerformanceEvent(string source, int fps)
    {
        return CreateEvent("performance", ("source", source), ("fps", fps));
    }
}

using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookTracker : IAnalyticsTracker
{
    // The app's own installs (MobileAppParams leaves the affiliate at 0); partner affiliates are not reported to Facebook.
    private static readonly HashSet<int> _supportedAffiliates = new HashSet<int> { 0 };

    public static bool SupportedAffiliate(int affiliateID)
    {
        return _supportedAffiliates.Contains(affiliateID);
    }

    public IEnumerator Send(AnalyticsEvent analyticsEvent)
    {
        if (FB.IsInitialized)
        {
            FB.LogAppEvent(analyticsEvent.Category + "_" + analyticsEvent.Action, null, analyticsEvent.Parameters);
        }
        yield break;
    }
}

/*
 * Runs one maintenance feed check and routes its result. A feed error or an ongoing maintenance
 * shows the maintenance view with the retry callback; otherwise the success callback runs. The
 * callbacks sit in static fields, so a new call replaces those of any check still pending.
 */
using System;

public static class MaintenanceLogic
{
    #region FIELDS
    private static System.Action _onSuccess;
    private static System.Action _onRetry;
    #endregion

    #region FUNCTIONS
    public static void CheckMaintenance(string xmlHost, int gameNumber, System.Action onSuccess, System.Action onRetry)
    {
        _onSuccess = onSuccess;
        _onRetry = onRetry;
        var feed = new MaintenanceFeed(xmlHost, gameNumber);
        feed.RequestFeedDataAsync(OnMaintenanceFeedResult);
    }

    private static void OnMaintenanceFeedResult(MaintenanceInfo info)
    {
        if (info.Error != null)
        {
            ShowRetryWindow(info.Error);
            return;
        }
        if (info.InProgress)
        {
            ShowMaintenanceWindow(info.End);
            return;
        }

        _onSuccess();
    }

    private static void ShowRetryWindow(string error)
    {
        var msg = LocalizationManager.GetText("IDS_MOBILE_INCORRECT_MAINTENANCE") + " " + error;
        MobileAuthenticationViewsManager.Instance.ShowMaintenanceView( msg, _onRetry );
    }

    private static void ShowMaintenanceWindow(long maintenanceEnd)
    {
        // The end timestamp appears as a local date and time inside the localized message.
        var msg = string.Format(LocalizationManager.GetText("IDS_MOBILE_MAINTENANCE_IN_PROGRESS"), TimeUtils.ConvertTimestampToLocalDateTime(maintenanceEnd));
        MobileAuthenticationViewsManager.Instance.ShowMaintenanceView( msg, _onRetry );
    }
    #endregion
}

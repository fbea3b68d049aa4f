/*
 * Asks the game API whether maintenance is in progress and when it starts and ends. Every outcome,
 * including a failed request or a missing tag, is delivered to onComplete as a MaintenanceInfo, so
 * callers check Error before reading the other fields.
 */
using System;
using System.Security;
using UnityEngine;

public class MaintenanceInfo
{
    public string Error;
    public bool InProgress;
    public long Start;
    public long End;
}

// action=maintenance; reply <in_progress>0|1</in_progress><start>unix s</start><end>unix s</end>.
public class MaintenanceFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 3;

    public MaintenanceFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestFeedDataAsync(Action<MaintenanceInfo> onComplete)
    {
        // A failed request becomes a MaintenanceInfo with only Error set to the message; the code
        // is dropped.
        RequestXml(CreateParameters("maintenance"), (document) =>
        {
            var info = new MaintenanceInfo();
            string inProgress = document.SearchForTextOfTag("in_progress");
            // Without in_progress only Error is filled in, and InProgress, Start and End keep
            // their defaults.
            if (string.IsNullOrEmpty(inProgress))
            {
                info.Error = MissingTags(document, "in_progress");
            }
            else
            {
                // Only the exact text "1" counts as in progress; "0", "true" or anything else
                // count as false.
                info.InProgress = inProgress == "1";
                // A start or end value that is missing or not a number leaves the field at 0,
                // because TryParse writes 0 on failure.
                long.TryParse(document.SearchForTextOfTag("start"), out info.Start);
                long.TryParse(document.SearchForTextOfTag("end"), out info.End);
            }
            onComplete(info);
        }, (code, message) => onComplete(new MaintenanceInfo { Error = message }), RETRY_COUNT);
    }
}

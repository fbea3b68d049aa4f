/*
 * Counts frames over five seconds and sends one performance event with the resulting frame rate.
 * Separate flags limit this to one event for the dashboard and one for the table per instance.
 */
using System.Collections;

public class PerformanceAnalytics : Singleton<PerformanceAnalytics>
{
    const int NUMBER_OF_SECONDS_FOR_CALCULATE_FPS = 5; 

    bool _sentFromDashboard;
    bool _sentFromTable;

    public void SendEventFromDashboard()
    {
        if (!_sentFromDashboard)
        {
            _sentFromDashboard = true;
            StartCoroutine(SendEventCoroutine("dashboard"));
        }
    }

    public void SendEventFromTable()
    {
        if(!_sentFromTable)
        {
            _sentFromTable = true;
            StartCoroutine(SendEventCoroutine("table"));
        }
    }

    IEnumerator SendEventCoroutine(string source)
    {
        int framesCount = 0;
        // Counts one frame per end-of-frame wait until scaled Time.time passes the deadline.
        float timeEnd = UnityEngine.Time.time + NUMBER_OF_SECONDS_FOR_CALCULATE_FPS;
        while(timeEnd > UnityEngine.Time.time)
        {
            framesCount++;
            yield return new UnityEngine.WaitForEndOfFrame();
        }

        // Integer division, then plus 1: for example, 298 frames gives 298/5 = 59, reported as 60.
        int fps = (framesCount/NUMBER_OF_SECONDS_FOR_CALCULATE_FPS) + 1;

        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFDebug>.Instance.CreatePerformanceEvent(source, fps));
    }
}

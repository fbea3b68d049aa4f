/*
 * Runs feed HTTP requests as coroutines on this singleton. GET requests retry after a half-second
 * pause until one succeeds or the retries run out, then call either onComplete with the body or
 * onRetryCountReached. POST requests send UTF-8 form-encoded data once and pass the body or the
 * error text to a single callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class DataFeedDownloader : Singleton<DataFeedDownloader>
{
    private const float RETRY_DELAY = 0.5f;

    public void RequestFeedDataAsync(string url, Action<string> onComplete, Action onRetryCountReached = null, int retryCount = 3)
    {
        StartCoroutine(RequestCoroutine(url, onComplete, onRetryCountReached, retryCount));
    }

    public void PostDataAsync(string url, Action<string> onResponse, string postData)
    {
        StartCoroutine(PostCoroutine(url, onResponse, postData));
    }

    private IEnumerator RequestCoroutine(string url, Action<string> onComplete, Action onRetryCountReached, int retryCount)
    {
        // With retryCount 3, the attempts are retry 0, 1, 2 and 3, so at most four requests go out
        // before giving up.
        for (int retry = 0; ; retry++)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();

            if (string.IsNullOrEmpty(request.error))
            {
                if (onComplete != null)
                {
                    onComplete(request.downloadHandler.text);
                }
                // On success the coroutine ends at once, so no further attempts are made.
                yield break;
            }
            if (retry >= retryCount)
            {
                Debug.LogWarning("Feed request failed: " + request.error);
                if (onRetryCountReached != null)
                {
                    onRetryCountReached();
                }
                yield break;
            }
            yield return new WaitForSeconds(RETRY_DELAY);
        }
    }

    private IEnumerator PostCoroutine(string url, Action<string> onResponse, string postData)
    {
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/x-www-form-urlencoded");
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(postData), headers);
        yield return www;

        if (onResponse != null)
        {
            // On failure the callback receives the error text in place of the body.
            onResponse(string.IsNullOrEmpty(www.error) ? www.text : www.error);
        }
    }
}

/*
 * Posts a JSON payload to a URL in a coroutine and retries until the result parser accepts the
 * response or the retry limit is passed. Both a transport error and a parser returning false count
 * as a failure. The waits between attempts are 0.1, 5, 15 and 60 seconds, then 300 seconds for
 * every later failure.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public class RestApiRequest : Singleton<RestApiRequest>
{
    public delegate bool ParseJsonResult(string result);
    public delegate void RequestFailure();

    static readonly float[] RETRY_DELAYS = new float[]{0.1f, 5f, 15f, 60f, 5f * 60f};

    /// <summary>
    /// Returns null without starting anything when the URL or payload is empty or the parser is
    /// null. The returned coroutine can be passed to AbortRequest, after which neither the parser
    /// nor the failure callback runs.
    /// </summary>
    public Coroutine RequestAsync(string url, string payloadJson, ParseJsonResult parseResult, RequestFailure failure = null, int maxRetries = Int32.MaxValue)
    {
        if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(payloadJson) && parseResult != null)
        {
            return StartCoroutine(RequestCoroutine(url, payloadJson, parseResult, failure, maxRetries));
        }

        return null;
    }

    public void AbortRequest(Coroutine routine)
    {
        StopCoroutine(routine);
    }

    IEnumerator RequestCoroutine(string url, string payloadJson, ParseJsonResult parseResult, RequestFailure failure, int maxRetries)
    {
        int tryCount = 0;
        float timeToWaitInCaseOfError = RETRY_DELAYS[0];
        while (true)
        {
            var headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            WWW www = new WWW(url, Encoding.UTF8.GetBytes(payloadJson), headers);
            yield return www;

            bool retry = true;

            if (string.IsNullOrEmpty(www.error))
            {
                retry = !parseResult(www.text);
            }

            if (retry)
            {
                ++tryCount;
                // maxRetries counts retries after the first attempt: 2 allows three attempts, and
                // 0 calls failure after the first failed one. The Int32.MaxValue default is not
                // reached in practice.
                if (tryCount > maxRetries)
                {
                    if (failure != null)
                        failure();
                    yield break;
                }
                yield return new WaitForSeconds(timeToWaitInCaseOfError);
                // The delay index is min(tryCount, 4): after the first failure the next wait
                // becomes RETRY_DELAYS[1] = 5, and from the fourth failure on it stays at
                // RETRY_DELAYS[4] = 300.
                timeToWaitInCaseOfError = RETRY_DELAYS[Mathf.Min(tryCount, RETRY_DELAYS.Length - 1)];
            }
            else
            {
                yield break;
            }
        }
    }
}

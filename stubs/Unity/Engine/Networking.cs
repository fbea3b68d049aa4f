// Stand-in for the Unity engine's web requests (UnityEngine.Networking.UnityWebRequest and the
// older UnityEngine.WWW): real HTTP through HttpClient, finishing across frames.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task _task;

        internal UnityWebRequestAsyncOperation(Task task) => _task = task;

        public override bool isDone => _task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Each request here fails after 30 seconds and is reported as an error, whereas Unity's
        /// web requests have no time limit unless their timeout is set.
        /// </summary>
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private Task _task;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second SendWebRequest hands back the same running request, whereas Unity throws an
            // InvalidOperationException when a request is sent twice.
            _task ??= Run();
            return new UnityWebRequestAsyncOperation(_task);
        }

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        private async Task Run()
        {
            try
            {
                using var response = await Http.SendAsync(new HttpRequestMessage(new HttpMethod(method), url));
                responseCode = (long)response.StatusCode;
                var bytes = await response.Content.ReadAsByteArrayAsync();
                downloadHandler.data = bytes;
                downloadHandler.text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        /// <summary>
        /// Nothing is released here, whereas in Unity Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>A GET, or a POST when there is a body; waited for with yield return.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task _task;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            _task = Run(postData, headers);
        }

        public string url { get; }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => _task.IsCompleted;
        public override bool keepWaiting => !isDone;

        private async Task Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    string type = headers != null && headers.TryGetValue("Content-Type", out var t) ? t : "application/x-www-form-urlencoded";
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key != "Content-Type") request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var response = await UnityWebRequest.Http.SendAsync(request);
                bytes = await response.Content.ReadAsByteArrayAsync();
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }

}

namespace UnityEngine.SceneManagement
{
    /// <summary>Ends the scene's objects and builds the named scene again from the layout table.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                EngineLoop.UnloadScene();
                SceneLayout.LoadScene(sceneName);
            });
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Game Center exists only on iOS; nothing of it is used here.</summary>
    public class GameCenterPlatform { }
}

namespace UnityEngine.Internal
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class ExcludeFromDocsAttribute : Attribute { }
}

// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in stand-in for one local test user.
// The login succeeds with that user's token, "fb-test-user"; the server
// stand-in accepts it for its test user.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString) => TokenString = tokenString;

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            UnityEngine.EngineLoop.RunOnMainThread(() => onInitComplete?.Invoke());
        }

        /// <summary>
        /// Empty here, whereas the SDK records an app activation.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            UnityEngine.Debug.Log("FB app event: " + logEvent);

        /// <summary>
        /// Shows no login dialog and ignores the permissions asked for, unlike the SDK.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var token = new AccessToken("fb-test-user");
            AccessToken.CurrentAccessToken = token;
            UnityEngine.EngineLoop.RunOnMainThread(() => callback?.Invoke(new LoginResult { AccessToken = token }));
        }
    }
}

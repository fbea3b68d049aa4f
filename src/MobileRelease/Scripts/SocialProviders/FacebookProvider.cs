/*
 * Obtains a Facebook access token through the Facebook Unity SDK for the login flow.
 * GetAccessToken records Facebook as the last login type, stores the callbacks, and initialises
 * the SDK first if it is not ready yet. Once the SDK is ready it activates the app and requests
 * read permissions. InitCallback and AuthCallback report either the token string or an error code,
 * and reset the last login type to None on failure.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class FacebookProvider : ISocialProvider
{
    private Action<string> _onSuccess;
    private Action<int, string> _onError;

    public string GetAffiliateName()
    {
        return "fb";
    }

    public void GetAccessToken(Action<string> onSuccess, Action<int, string> onError)
    {
        Singleton<LocalClientSettingsService>.Instance.LastLoginType = LoginType.Facebook;
        // The callbacks are kept in fields. A second call before the first finishes replaces them,
        // so only the latest caller is notified.
        _onSuccess = onSuccess;
        _onError = onError;
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
            LogIn();
        }
    }

    private void LogIn()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            LogIn();
        }
        else
        {
            Singleton<LocalClientSettingsService>.Instance.LastLoginType = LoginType.None;
            if (_onError != null)
            {
                _onError(1000, "Failed to Initialize the Facebook SDK");
            }
        }
    }

    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            var accessToken = AccessToken.CurrentAccessToken;
            if (_onSuccess != null)
            {
                _onSuccess(accessToken.TokenString);
            }
        }
        else
        {
            Singleton<LocalClientSettingsService>.Instance.LastLoginType = LoginType.None;
            if (_onError != null)
            {
                // A cancelled login reports 1003. Any other failure reports 1000 with the SDK's
                // error text, or "Unknown error" when that text is empty.
                if (result.Cancelled)
                {
                    _onError(1003, "User cancelled login");
                }
                else
                {
                    _onError(1000, string.IsNullOrEmpty(result.Error) ? "Unknown error" : result.Error);
                }
            }
        }
    }

    private void OnHideUnity(bool isGameShown)
    {

    }
}

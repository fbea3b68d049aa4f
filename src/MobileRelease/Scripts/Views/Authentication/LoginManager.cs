/*
 * Runs the client's login flows and keeps the resulting session alive. A social login goes from an
 * ISocialProvider token through SocialLoginFeed to onCredentialsReady, and then starts a repeating
 * keep-alive. A password login goes straight to onCredentialsReady with an MD5 password. Guest
 * accounts can be moved to a social or GarvoTia account through GuestTransferFeed. Errors reach
 * onError tagged with the Stage where they happened. Initialize has to run before the login feeds
 * are created, because they use its host, game number and locale.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoginManager : Singleton<LoginManager>
{
    public enum Stage
    {
        Token,
        Session,
        Transfer
    }

    /// <summary>
    /// Seconds between keep-alive requests, which is one request every ten minutes.
    /// </summary>
    private const int KEEP_ALIVE_INTERVAL = 600;

    /// <summary>
    /// Static, so it survives a new instance. SetGuestTransferTargetLoginType only sets it when the
    /// previous logout came from a guest account, and GuestTransferSuccess resets it to None.
    /// </summary>
    public static LoginType GuestTransferTargetLoginType = LoginType.None;
    public Action onLoggedOut;
    public Action<string, string> onCredentialsReady;
    public Action<Stage, int, string> onError;

    // These params are assigned through the Initialize() method
    private string _xmlHost;
    private int _gameNumber;
    private string _localeChain;

    private ISocialProvider _socialProvider = null;
    private Coroutine _keepAliveCoroutine;

    private int _playerId;
    private string _sid;

    private static bool _logoutFromGuest = false;

    public void Initialize(string xmlHost, int gameNumber, string localeChain)
    {
        _xmlHost = xmlHost;
        _gameNumber = gameNumber;
        _localeChain = localeChain;
    }

    public void LogOut()
    {
        if (Singleton<MobileNotificationsManager>.Instance != null)
        {
            Singleton<MobileNotificationsManager>.Instance.ClearLocalNotifications();
        }

        // Captured before anything is reset, so a later SetGuestTransferTargetLoginType call knows
        // whether the session being closed was a guest session.
        _logoutFromGuest = Singleton<LocalClientSettingsService>.Instance.LastLoginType == LoginType.Guest;

        if (_keepAliveCoroutine != null)
        {
            StopCoroutine(_keepAliveCoroutine);
            _keepAliveCoroutine = null;
        }
        // Clearing the provider lets LogIn(ISocialProvider) accept a new provider afterwards.
        _socialProvider = null;
        if (onLoggedOut != null)
        {
            onLoggedOut();
        }
    }

    public void SetGuestTransferTargetLoginType(LoginType type)
    {
        if (_logoutFromGuest)
        {
            GuestTransferTargetLoginType = type;
        }
    }

    public void LogIn(ISocialProvider socialProvider)
    {
        // While a provider is set, any further social login is ignored. The provider is cleared by
        // LogOut, AccessTokenError and SocialLoginError.
        if (_socialProvider != null)
        {
            return;
        }

        _socialProvider = socialProvider;
        _socialProvider.GetAccessToken(AccessTokenResult, AccessTokenError);
    }

    public void LogIn(string login, string password, bool passIsHashed)
    {
        if (onCredentialsReady != null)
        {
            // With passIsHashed false the password is hashed here. Stored guest and GarvoTia
            // passwords are already MD5 hashes, so ChooseLoginOptions passes true for them.
            onCredentialsReady(login, passIsHashed ? password : Crypto.GetMD5String(password));
        }
    }

    public void ChooseLoginOptions()
    {
        // A first run, or a pending guest transfer, shows the login chooser. Otherwise the last
        // login type is replayed, and any unrecognised type also falls back to the chooser.
        if (Singleton<LocalClientSettingsService>.Instance.IsFirstRun == true)
        {
            Singleton<MobileAuthenticationViewsManager>.Instance.ShowChooseLoginView(string.Empty, false);
        }
        else if (GuestTransferTargetLoginType == LoginType.None)
        {
            switch (Singleton<LocalClientSettingsService>.Instance.LastLoginType)
            {
                case LoginType.Guest:
                    LogIn(Singleton<LocalClientSettingsService>.Instance.GuestLogin, Singleton<LocalClientSettingsService>.Instance.GuestPass, true);
                    break;
                case LoginType.GarvoTia:
                    LogIn(Singleton<LocalClientSettingsService>.Instance.GarvotiaLogin, Singleton<LocalClientSettingsService>.Instance.GarvotiaPass, true);
                    break;
                case LoginType.Facebook:
                    LogIn(new FacebookProvider());
                    break;
                default:
                    Singleton<MobileAuthenticationViewsManager>.Instance.ShowChooseLoginView(string.Empty, false);
                    break;
            }
        }
        else
        {
            Singleton<MobileAuthenticationViewsManager>.Instance.ShowChooseLoginView(string.Empty, false);
        }
    }

    public void GetNewGuestAccount()
    {
        // The type is set before the request starts, so it stays Guest even when the request
        // fails.
        Singleton<LocalClientSettingsService>.Instance.LastLoginType = LoginType.Guest;

        NewGuestAccountFeed feed = new NewGuestAccountFeed(_xmlHost, _gameNumber);
        feed.RequestAsync(LogIn, OnLoginError);
    }

    public void TransferGuestToSocial(ISocialProvider provider)
    {
        // The provider is set directly, without the guard in LogIn(ISocialProvider).
        // GuestTransferSuccess later relies on it through AccessTokenResult, which asks the
        // provider for its affiliate name.
        _socialProvider = provider;
        provider.GetAccessToken((value) =>
        {
            TransferGuest(value);
        }, GuestTransferFailed);
    }

    /// <summary>
    /// The transfer uses the current session's SID and PlayerID from MobileAppParams. A GarvoTia
    /// target sends email, login and password; any other target sends the token as SocialData and
    /// ignores the other three arguments.
    /// </summary>
    public void TransferGuest(string token, string email = "", string login = "", string pass = "")
    {
        MobileSessionParams sessionParams = Singleton<MobileAppParams>.Instance.GetSessionParams();
        GuestTransferData transferData = new GuestTransferData();
        transferData.LoginType = GuestTransferTargetLoginType;
        transferData.SessionID = sessionParams.SID;
        transferData.PlayerID = sessionParams.PlayerID;
        if (GuestTransferTargetLoginType == LoginType.GarvoTia)
        {
            transferData.Email = email;
            transferData.Login = login;
            transferData.Password = pass;
        }
        else
        {
            transferData.SocialData = token;
        }

        MobileStartParams startParams = Singleton<MobileAppParams>.Instance.GetStartParams();

        GuestTransferFeed feed = new GuestTransferFeed(startParams.XmlHost, startParams.GameNumber, startParams.LocaleChain);
        feed.RequestAsync(GuestTransferSuccess, GuestTransferFailed, transferData);
    }

    private void AccessTokenResult(string accessToken)
    {
        SocialLoginFeed feed = new SocialLoginFeed(_xmlHost, _gameNumber, _localeChain);
        feed.RequestFeedDataAsync(_socialProvider.GetAffiliateName(), accessToken, SocialLoginReady, SocialLoginError);
    }
    
    private void AccessTokenError(int errorCode, string errorMessage)
    {
        _socialProvider = null;
        OnLoginError(Stage.Token, errorCode, errorMessage);
    }

    private void SocialLoginReady(int playerId, string login, string sid)
    {
        _playerId = playerId;
        _sid = sid;
        if (onCredentialsReady != null)
        {
            onCredentialsReady(login, sid);
        }
        // A new keep-alive is started on each successful social login; LogOut is where it is
        // stopped.
        _keepAliveCoroutine = StartCoroutine(KeepAlive());

        LoginSuccessFeed loginSuccessFeed = new LoginSuccessFeed(_xmlHost, _gameNumber);
        // This request's outcome is not awaited or checked.
        loginSuccessFeed.RequestAsync(_playerId);
    }

    private void SocialLoginError(int errorCode, string errorMessage)
    {
        _socialProvider = null;
        OnLoginError(Stage.Session, errorCode, errorMessage);
    }

    private void OnLoginError(Stage stage, int errorCode, string errorMessage)
    {
        if (onError != null)
        {
            onError(stage, errorCode, errorMessage);
        }
    }

    private IEnumerator KeepAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(KEEP_ALIVE_INTERVAL);
            KeepAliveSessionFeed keepAliveFeed = new KeepAliveSessionFeed(_xmlHost, _gameNumber);
            keepAliveFeed.RequestAsync(_playerId, _sid);
        }
    }

    private void GuestTransferSuccess(GuestTransferData data)
    {
        // The target type becomes the last login type, the pending target is cleared, and the
        // stored guest credentials are wiped.
        Singleton<LocalClientSettingsService>.Instance.LastLoginType = data.LoginType;
        GuestTransferTargetLoginType = LoginType.None;
        Singleton<LocalClientSettingsService>.Instance.GuestLogin = string.Empty;
        Singleton<LocalClientSettingsService>.Instance.GuestPass = string.Empty;

        if (data.LoginType == LoginType.GarvoTia)
        {
            Singleton<LocalClientSettingsService>.Instance.GarvotiaLogin = data.Login;
            // The MD5 of the password is stored, and the raw password is passed on with
            // passIsHashed false. That login is hashed once, so it produces the same value that is
            // stored.
            Singleton<LocalClientSettingsService>.Instance.GarvotiaPass = Crypto.GetMD5String(data.Password);
            LogIn(data.Login, data.Password, false);
        }
        else
        {
            // For social targets the returned SocialData is reused as an access token, with the
            // provider set in TransferGuestToSocial.
            AccessTokenResult(data.SocialData);
        }
    }

    private void GuestTransferFailed(int errorCode, string errorMessage)
    {
        onError(Stage.Transfer, errorCode, errorMessage);
    }
}

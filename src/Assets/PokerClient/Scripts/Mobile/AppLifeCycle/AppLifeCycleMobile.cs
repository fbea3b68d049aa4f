/*
 * Drives the mobile client from launch to the lobby. Awake sets up login and settings, then the
 * network and maintenance checks chain into the login options. LoginManager hands credentials to
 * AppDataReady, which starts ConnectionManager, and RoomsReady joins the virtual lobby and creates
 * the game scene. Session data arrives separately through MobileAppParams and initializes the
 * player services, while the lobby coroutine sends the first server requests. Logout, an
 * unexpected lobby close or a long stay in the background restarts the app by closing connections
 * and reloading the GameMobile scene, and _userLogout stops a second restart.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppLifeCycleMobile : AppLifeCycle
{
    /// <summary>
    /// Compared against TimeUtils.GetTimestampNow differences in OnApplicationPause; a background
    /// stay longer than this restarts the app.
    /// </summary>
    private const long BACKGROUND_REFRESH_MIN_TIME = 20;

    [SerializeField]
    private Transform _loginScreenPrefab;

    private MobileStartParams _startParams;
    private LoginData _loginData;
    private MobileSessionParams _sessionParams;
    /// <summary>
    /// Zero means the app has not been paused since Awake, and OnApplicationPause then does nothing
    /// on resume.
    /// </summary>
    private long _goIntoBackgroundTimestamp;
    /// <summary>
    /// Set once a restart or quit is under way, so VirtualLobbyClosed does not start another one.
    /// </summary>
    private bool _userLogout;
    /// <summary>
    /// Set when the lobby rejects the connection, so the close that follows keeps the error view
    /// instead of reloading.
    /// </summary>
    private bool _connectionError;
    private Transform _loginViewsManager;

    protected override void Awake()
    {
        base.Awake();
        _goIntoBackgroundTimestamp = 0;

        Application.targetFrameRate = 60;

        // AppDataReady reads these again after SetLoginType has chosen the affiliate.
        _startParams = MobileAppParams.Instance.GetStartParams();

        _loginViewsManager = Instantiate(_loginScreenPrefab);
        _loginViewsManager.GetComponent<MobileAuthenticationViewsManager>().InitializeScrollSnaps();

        LoginManager.Instance.Initialize(_startParams.XmlHost, _startParams.GameNumber, _startParams.LocaleChain);
        // These callbacks are wired before CheckNetworkConnection, so they are in place before the
        // login options are offered.
        LoginManager.Instance.onError = LoginError;
        LoginManager.Instance.onLoggedOut = LoggedOut;
        LoginManager.Instance.onCredentialsReady = AppDataReady;

        SoundManager.Instance.Init();
        ClientSettingsService.Instance.Initialize(LocalClientSettingsService.Instance.MuteSound, LocalClientSettingsService.Instance.MuteMusic);

        CheckNetworkConnection();
    }

    private void CheckNetworkConnection()
    {
        NetworkAvailabilityChecker.Instance.CheckNetworkAvailability(_startParams.XmlHost, CheckMaintenance);
    }

    private void CheckMaintenance()
    {
        // Passing CheckNetworkConnection as the retry makes a failed maintenance check start again
        // from the network check.
        MaintenanceLogic.CheckMaintenance(_startParams.XmlHost, _startParams.GameNumber, NetworkConnectionStable, CheckNetworkConnection);
    }

    private void NetworkConnectionStable()
    {
        // Trackers are registered with affiliate 0 here, before any login type is chosen.
        InitalizeAnalytics(_startParams.XmlHost, 0);
        
        SoundManager.Instance.PlaySound(SoundName.dashboard_song, SoundType.MUSIC, "CONTEXT_DASHBOARD");
        LocalizationManager.CurrentLanguage = _startParams.LocaleChain;
        ABTestManager.Instance.Initialize();
        LoginManager.Instance.ChooseLoginOptions();
    }

    private void AppDataReady(string login, string hashedPassword)
    {
        _loginData.Login = login;
        _loginData.HashedPassword = hashedPassword;

        //Saving credentiasl
        switch (LocalClientSettingsService.Instance.LastLoginType)
        {
            // Only guest and GarvoTia credentials are stored locally; other login types save
            // nothing here.
            case LoginType.Guest:
                {
                    LocalClientSettingsService.Instance.GuestLogin = _loginData.Login;
                    LocalClientSettingsService.Instance.GuestPass = _loginData.HashedPassword;
                }
            break;
            case LoginType.GarvoTia:
                {
                    LocalClientSettingsService.Instance.GarvotiaLogin = _loginData.Login;
                    LocalClientSettingsService.Instance.GarvotiaPass = _loginData.HashedPassword;
                }
            break;
        }

        // The affiliate ID depends on the login type, so the start params are rebuilt afterwards
        // to pick it up.
        MobileAppParams.Instance.SetLoginType(LocalClientSettingsService.Instance.LastLoginType);

        _startParams = MobileAppParams.Instance.GetStartParams();
        // The session callback is set before ConnectionManager starts, so it is already in place.
        MobileAppParams.Instance.OnSessionDataReady = OnSessionDataReady;
        ConnectionManager.Instance.Initialize(RoomsReady, RoomsFailed, _startParams.GameNumber, _startParams.VirtualLobbyRoom, _startParams.XmlHost, _loginData.Login, _loginData.HashedPassword, _startParams.AffiliateID, _startParams.LocaleChain, _startParams.GameInstance);
    }

    /// <summary>
    /// Repeats the base lobby connection instead of calling it. It also clears the error flag,
    /// creates the game scene and disables the login screen's AudioListener, since Unity expects
    /// one active listener.
    /// </summary>
    protected override void RoomsReady()
    {
        _connectionError = false;
        ConnectionManager.Instance.ConnectToVirtualLobby(VirtualLobbyConnected, VirtualLobbyClosed, VirtualLobbyConnectionReject);
        InstantiateGameScene();

        AudioListener audioListener = _loginViewsManager.GetComponentInChildren<AudioListener>();
        if (audioListener != null)
        {
            audioListener.enabled = false;
        }
    }

    protected void RoomsFailed()
    {
        string message = LocalizationManager.GetText("IDS_MOBILE_UNABLE_CONNECT");
        MobileAuthenticationViewsManager.Instance.ShowConnectionErrorView(message, () =>
        {
            // The retry repeats the same ConnectionManager setup with the stored login data, which
            // leads back to RoomsReady or RoomsFailed.
            ConnectionManager.Instance.Initialize(RoomsReady, RoomsFailed, _startParams.GameNumber, _startParams.VirtualLobbyRoom, _startParams.XmlHost, _loginData.Login, _loginData.HashedPassword, _startParams.AffiliateID, _startParams.LocaleChain, _startParams.GameInstance);
        });
    }

    private void OnSessionDataReady(MobileSessionParams sessionParams)
    {
        _sessionParams = sessionParams;
        // Integer Random.Range excludes the upper bound, so the layout version is 1, 2 or 3.
        LayoutVersionContainer.Initialize(UnityEngine.Random.Range(1, 4));
        ApplicationLogger.Instance.Initialize(_loginData.Login, _startParams.VirtualLobbyRoom, _startParams.AffiliateID, _sessionParams.NewUserInfo, _startParams.LocaleChain, _startParams.TimeZone);
        InitializeAnalyticsFactories(_sessionParams.PlayerID, _startParams.AffiliateID, _startParams.LocaleChain, _sessionParams.AccessSource, _startParams.TimeZone, _sessionParams.NewUserInfo, _startParams.GameNumber, _sessionParams.Source, _sessionParams.Referer);
    
        // The login screen is hidden once session data has arrived.
        _loginViewsManager.gameObject.SetActive(false);
        
        PlayerManager.Instance.Initialize(_startParams.XmlHost, _startParams.GameNumber);
        BuddiesManager.Instance.Initialize(_sessionParams.SocialFriends, _startParams.GameNumber);
        MissionService.Instance.Init(_startParams.GameNumber, _startParams.LocaleChain);
        CrmService.Instance.Initialize(_sessionParams.ExternalID, _sessionParams.IsPayingUser, _sessionParams.NewUserInfo, _sessionParams.IsEligiblePromo);
    }

    /// <summary>
    /// The two yields spread the setup over three frames. First come settings and tables, then CRM,
    /// the resolution event and lobby user commands, then missions, grind, VIP, tournaments,
    /// bonuses and purchases.
    /// </summary>
    protected override IEnumerator VirtualLobbyConnectedCoroutine()
    {
        ClientSettingsService.Instance.RequestSettings();
        TableManager.Instance.Initialize();

        yield return null;
        
        CrmManager.Instance.Initialize();
        AnalyticsManager.Instance.Send(EFDebug.Instance.CreateResolutionEvent());
        ConnectionManager.Instance.VirtualLobbyConnection.SendClientIdentificationMessage();
        ConnectionManager.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_ABTEST_INFO_GET, 0);
        ConnectionManager.Instance.VirtualLobbyConnection.SendJackpotArenaInfoGetUserCommand();
        ConnectionManager.Instance.VirtualLobbyConnection.SendProgressiveDailyBonusInfoGetUserCommand();

        yield return null;

		MissionService.Instance.GetMissionInfo();
		GrindManager.Instance.GetGrindInfo();
		GrindManager.Instance.GetGrindStakesModifies();
		GrindManager.Instance.GetArenaGrindStakesModifies();
        VIPManager.Instance.InitVIP();
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_planned_tournaments", "{}");

        var mobileNotificationsManager = MobileNotificationsManager.Instance; // forcefully initializing notifications manager
        BonusManager.Instance.Initialize();
        var shopService = ShopService.Instance;  // forcefully initializing shop service
        IAPManager.Instance.Initialize(_startParams.XmlHost, _startParams.GameNumber, _sessionParams.PlayerID, _startParams.AffiliateID, _startParams.LocaleChain);
    }

    protected override void VirtualLobbyConnectionReject(string message)
    {
        // This flag keeps the lobby close that follows from reloading the scene, so the error
        // message stays on screen.
        _connectionError = true;
        LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
        MobileAuthenticationViewsManager.Instance.ShowErrorMessage(message);
    }

    protected void OnApplicationQuit()
    {
        _userLogout = true;
    }

    protected override void VirtualLobbyClosed()
    {
        // Reloads only when neither a logout or quit nor a rejection is in progress; the flag is
        // set first, so later closes do nothing.
        if (!_userLogout && !_connectionError)
        {
            _userLogout = true;
            if (ConnectionManager.Instance != null)
            {
                // The lobby connection reference is cleared before all connections are closed.
                ConnectionManager.Instance.VirtualLobbyConnection = null;
                ConnectionManager.Instance.CloseAllConnections();
            }
            SceneManager.LoadScene("GameMobile");
        }
    }

    protected void InitalizeAnalytics(string xmlHost, int affiliateID)
    {
        var garvotiaTracker = new GarvotiaTracker(xmlHost);
        AnalyticsManager.Instance.RegisterTracker(garvotiaTracker);

        // The Facebook tracker is added only for affiliates that FacebookTracker accepts.
        if (FacebookTracker.SupportedAffiliate(affiliateID))
        {
            var facebookTracker = new FacebookTracker();
            AnalyticsManager.Instance.RegisterTracker(facebookTracker);
        }
    }

    private void LoggedOut()
    {
        // The last login type is kept only while a guest transfer target is pending.
        if (LoginManager.GuestTransferTargetLoginType == LoginType.None)
        {
            LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
        }
        _userLogout = true;
        ConnectionManager.Instance.CloseAllConnections();
        SceneManager.LoadScene("GameMobile");
    }
    private void LoginError(LoginManager.Stage stage, int errorCode, string errorMessage)
    {
		// Every failure clears the stored login type first; only the transfer case sets it back.
		LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
        var headerMessage = "LoginError";
        var authViewManager = MobileAuthenticationViewsManager.Instance;
        switch (stage)
        {
            case LoginManager.Stage.Token:
			{
				headerMessage = string.Format( LocalizationManager.GetText("IDS_MOBILE_FAILED_AQUIRE_TOKEN"), errorCode, errorMessage );
				authViewManager.ShowChooseLoginView( headerMessage, false );
                break;
            }
            case LoginManager.Stage.Session:
			{
				headerMessage = string.Format( LocalizationManager.GetText("IDS_MOBILE_FAILED_CREATE_SESSION"), errorCode, errorMessage );
				authViewManager.ShowChooseLoginView( headerMessage, false );        			
                break;
            }
            // A failed transfer drops the pending target, restores Guest as the login type and
            // logs back in with the stored guest credentials.
            case LoginManager.Stage.Transfer:
            {
                headerMessage = string.Format( LocalizationManager.GetText("IDS_MOBILE_ACCOUNT_TRANSFER_FAILED"), errorCode, errorMessage);
                authViewManager.ShowChooseLoginView( headerMessage, true );
                LoginManager.GuestTransferTargetLoginType = LoginType.None;
                LocalClientSettingsService.Instance.LastLoginType = LoginType.Guest;
                LoginManager.Instance.LogIn(LocalClientSettingsService.Instance.GuestLogin, LocalClientSettingsService.Instance.GuestPass, true);
                break;
            }

            default:
                // Any other stage shows the raw error message without a localized header.
                authViewManager.ShowChooseLoginView( errorMessage, false );  
                break;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _goIntoBackgroundTimestamp = TimeUtils.GetTimestampNow();
        }
        else
        {
            // Example: paused at 1000 and resumed at 1021, the app restarts because 1021 > 1020;
            // resumed at 1020, it does not.
            if (TimeUtils.GetTimestampNow() > _goIntoBackgroundTimestamp + BACKGROUND_REFRESH_MIN_TIME && _goIntoBackgroundTimestamp > 0)
            {
                _userLogout = true;
                ConnectionManager.Instance.CloseAllConnections();
                SceneManager.LoadScene("GameMobile");
            }
        }
    }
}

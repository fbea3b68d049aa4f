/*
 * Last registration step, where the user picks a nickname; the email and passwords come from the
 * manager's shared Credentials. If the guest-transfer target is GarvoTia, the guest account is
 * transferred using those values. Otherwise a registration request is sent to the host and game
 * number from the start parameters. On success, the returned login is signed in with the stored
 * password. Errors clear the last login type, drop the fade and show the message under the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeProfileView : MobileAuthenticationView
{
    [SerializeField] private InputField _nick;
    [SerializeField] private Button _registerButton;
    [SerializeField] private Text _loginError;

    private void Start()
    {
        _loginError.text = string.Empty;
        _registerButton.onClick.AddListener(RegisterNewAccount);
    }

    private void OnEnable()
    {
        // Refills the nickname from Credentials.Login each time the view is enabled, but only when
        // the whole chain of references is non-null.
        if (_nick != null && MobileAuthenticationViewsManager.Instance.Credentials != null && MobileAuthenticationViewsManager.Instance.Credentials.Login != null)
        {
            _loginError.text = string.Empty;
            _nick.text = MobileAuthenticationViewsManager.Instance.Credentials.Login;
        }
    }

    private void OnDestroy()
    {
        _registerButton.onClick.RemoveAllListeners();
    }

    private void RegisterNewAccount()
    {
        _loginError.text = string.Empty;
        if (LoginManager.GuestTransferTargetLoginType == LoginType.GarvoTia)
        {
            LoginManager.Instance.TransferGuest(string.Empty, MobileAuthenticationViewsManager.Instance.Credentials.Email, _nick.text, MobileAuthenticationViewsManager.Instance.Credentials.Pass);
        }
        else
        {
            UpdateFade(true);
            var data = new MobileAuthenticationViewsManager.RegisterData();
            data.Email = MobileAuthenticationViewsManager.Instance.Credentials.Email;
            data.Pass = MobileAuthenticationViewsManager.Instance.Credentials.Pass;
            data.RePass = MobileAuthenticationViewsManager.Instance.Credentials.RePass;
            data.Login = _nick.text;

            var startParams = MobileAppParams.Instance.GetStartParams();
            GDRegistrationFeed feed = new GDRegistrationFeed(startParams.XmlHost, startParams.GameNumber);
            feed.RequestAsync(OnSuccess, OnError, data);
        }
    }

    private void OnSuccess(string login)
    {
        _loginError.text = string.Empty;
        LocalClientSettingsService.Instance.LastLoginType = LoginType.GarvoTia;
        // Clears the transfer target before logging in, the same way LoginView does for a plain
        // login.
        LoginManager.GuestTransferTargetLoginType = LoginType.None;
        LoginManager.Instance.LogIn(login, MobileAuthenticationViewsManager.Instance.Credentials.Pass, false);
    }

    private void OnError(string error)
    {
        LocalClientSettingsService.Instance.LastLoginType = LoginType.None;
        UpdateFade(false);
        _loginError.text = error;
    }
}

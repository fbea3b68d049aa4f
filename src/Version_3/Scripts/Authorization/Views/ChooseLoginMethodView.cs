/*
 * Offers the first choice of how to sign in: a Garvotia account, Facebook, or a guest account.
 * Start wires the button handlers and OnDestroy removes them. Each handler either hands the work
 * to LoginManager or switches views through MobileAuthenticationViewsManager. Handlers that start
 * a network step first raise the shared fade overlay through UpdateFade. UpdateMessagePanel shows
 * the error panel for a non-empty message and hides it for null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLoginMethodView : MobileAuthenticationView
{
    [SerializeField] private Button _garvotiaLoginButton;
    [SerializeField] private Button _fbLoginButton;
    [SerializeField] private Button _guestButton;
    [SerializeField] private Text _errorText;
    [SerializeField] private GameObject _errorPanel;

    public override void UpdateMessagePanel(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            _errorPanel.SetActive(true);
            _errorText.text = message;
        }
        else
        {
            _errorPanel.SetActive(false);
        }
    }
  
    private void Start()
    {
        _garvotiaLoginButton.onClick.AddListener(OnGarvotiaClick);
        _fbLoginButton.onClick.AddListener(OnFacebookClick);
        _guestButton.onClick.AddListener(OnGuestClick);

    }

    private void OnDestroy()
    {
        _garvotiaLoginButton.onClick.RemoveListener(OnGarvotiaClick);
        _fbLoginButton.onClick.RemoveListener(OnFacebookClick);
        _guestButton.onClick.RemoveListener(OnGuestClick);
    }

    private void OnGarvotiaClick()
    {
        LoginManager.Instance.SetGuestTransferTargetLoginType(LoginType.GarvoTia);
        MobileAuthenticationViewsManager.Instance.ShowRegisterView();
    }

    private void OnFacebookClick()
    {
        UpdateFade(true);
        LoginManager.Instance.SetGuestTransferTargetLoginType(LoginType.Facebook);
        // The branch depends on what SetGuestTransferTargetLoginType left in the static
        // GuestTransferTargetLoginType. A match transfers the guest account to Facebook; otherwise
        // a plain Facebook login starts.
        if (LoginManager.GuestTransferTargetLoginType == LoginType.Facebook)
            LoginManager.Instance.TransferGuestToSocial(new FacebookProvider());
        else
            LoginManager.Instance.LogIn(new FacebookProvider());
    }

    private void OnGuestClick()
    {
        UpdateFade(true);
        // Saved guest credentials are reused only when both the login and the password are
        // non-empty. Otherwise a new guest account is requested.
        if (!string.IsNullOrEmpty(LocalClientSettingsService.Instance.GuestLogin) && !string.IsNullOrEmpty(LocalClientSettingsService.Instance.GuestPass))
        {
            LocalClientSettingsService.Instance.LastLoginType = LoginType.Guest;
            LoginManager.Instance.LogIn(LocalClientSettingsService.Instance.GuestLogin, LocalClientSettingsService.Instance.GuestPass, true);
        }
        else
        {
            LoginManager.Instance.GetNewGuestAccount();
        }
    }
}

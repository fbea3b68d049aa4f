/*
 * Email-and-password login screen. Start hides the fade and wires three buttons. Login raises the
 * fade, records GarvoTia as the last login type, clears any guest-transfer target and calls
 * LoginManager with the typed values. Forgot and register switch to the remind-password and
 * register views. UpdateMessagePanel toggles the error panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginView : MobileAuthenticationView
{
    [SerializeField] private Button _loginButton;
    [SerializeField] private Button _forgotButton;
    [SerializeField] private Button _registerButton;
    [SerializeField] private InputField _login;
    [SerializeField] private InputField _pass;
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

    private void Start () 
	{
        UpdateFade(false);
        _loginButton.onClick.AddListener(() =>
            {
                UpdateFade(true);
                LocalClientSettingsService.Instance.LastLoginType = LoginType.GarvoTia;
                LoginManager.GuestTransferTargetLoginType = LoginType.None;
                // The last argument is false here, while the guest path in ChooseLoginMethodView
                // passes true with the saved guest credentials.
                LoginManager.Instance.LogIn(_login.text, _pass.text, false);
            }
        );

        _forgotButton.onClick.AddListener(()=>
            {
                MobileAuthenticationViewsManager.Instance.ShowRemindPasswordView();
            }
            );

        _registerButton.onClick.AddListener(()=>
            {
                MobileAuthenticationViewsManager.Instance.ShowRegisterView();
            }
            );

        AddListenersToInputFields();
    }

    /// <summary>
    /// Each field drops its focus when editing ends. OnDestroy clears only the button listeners,
    /// not these.
    /// </summary>
    private void AddListenersToInputFields()
    {
        _login.onEndEdit.AddListener(
            delegate(string value)
            {
                _login.DeactivateInputField();
            }
        );

        _pass.onEndEdit.AddListener(
            delegate(string value)
            {
                _pass.DeactivateInputField();
            }
        );
    }

    private void OnDestroy()
    {
        _loginButton.onClick.RemoveAllListeners();
        _forgotButton.onClick.RemoveAllListeners();
        _registerButton.onClick.RemoveAllListeners();
    }
}

/*
 * Singleton that drives the authentication screens held in one ScrollSnap. InitializeScrollSnaps
 * builds the views through the configurator and gives every view except the loading one this
 * manager's fade toggle. It also hooks the back button and the snap's move event. It must run
 * before any Show method, since those read the configurator's instances. Each Show method sets the
 * fade and back-button alpha, prepares the target view and moves the snap there.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MobileAuthenticationViewsManager : Singleton<MobileAuthenticationViewsManager>
{
    [SerializeField] private ScrollSnap _loginScrollSnap;
    [SerializeField] private CanvasGroup _backButtonCanvasGroup;
    [SerializeField] private Button _backButton;
    [SerializeField] private GameObject _fade;
    [SerializeField] private MobileAuthenticationViewsConfigurator _configurator;

    /// <summary>
    /// Carries registration fields between views. It starts null; CustomizeProfileView checks it
    /// for null only when refilling the nickname.
    /// </summary>
    public RegisterData Credentials;

    public void InitializeScrollSnaps()
    {
        _configurator.InitializeLoginScrollSnap(_loginScrollSnap);
        _configurator.ChooseLoginMethodView.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _configurator.CustomizeProfileView.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _configurator.LoginView.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _configurator.RegisterView.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _configurator.RemindPasswordView.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _configurator.ConnectionError.GetComponent<MobileAuthenticationView>().OnUpdateFade = UpdateFade;
        _loginScrollSnap.OnMoveToNextView += MoveToNextView;
        UpdateFade(false);
        _backButton.onClick.AddListener(BackButtonClick);
    }

    /// <summary>
    /// Runs on each snap move. It only changes alpha and leaves the CanvasGroup's interactable and
    /// raycast settings as they are.
    /// </summary>
    private void MoveToNextView()
    {
        _backButtonCanvasGroup.alpha = _loginScrollSnap.GetCurrentView().GetComponent<MobileAuthenticationView>().ShowBackButton == false ? 0 : 1;
    }

    void Awake()
    {
        // The back button starts invisible until a view that shows it is reached.
        _backButtonCanvasGroup.alpha = 0f;
    }

    private void BackButtonClick()
    {
        // Back always returns to the choose-login view with no message and the fade hidden.
        ShowChooseLoginView(string.Empty, false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _backButton.onClick.RemoveListener(BackButtonClick);
        _loginScrollSnap.OnMoveToNextView -= MoveToNextView;
    }

    private void UpdateFade(bool visibility)
    {
        _fade.SetActive(visibility);
    }

    public void ShowConnectionErrorView(string message, System.Action onRetry)
    {
        UpdateFade(false);
        _backButtonCanvasGroup.alpha = 0f;
        _configurator.ConnectionError.GetComponent<ConnectionErrorView>().UpdateConectionError(message, onRetry);
        _loginScrollSnap.GoToView(_configurator.ConnectionError);
    }

    /// <summary>
    /// Does the same as ShowConnectionErrorView; both reuse the same error view.
    /// </summary>
    public void ShowMaintenanceView(string message, System.Action onRetry)
    {
        UpdateFade(false);
        _backButtonCanvasGroup.alpha = 0f;
        _configurator.ConnectionError.GetComponent<ConnectionErrorView>().UpdateConectionError(message, onRetry);
        _loginScrollSnap.GoToView(_configurator.ConnectionError);
    }

    public void ShowChooseLoginView(string message, bool loadingPanel)
    {
        // When loadingPanel is true, the fade overlay stays on over the choose-login view.
        UpdateFade(loadingPanel);
        _backButtonCanvasGroup.alpha = 0f;
        ChooseLoginMethodView chooseLoginMethodView = _configurator.ChooseLoginMethodView.GetComponent<ChooseLoginMethodView>();
        chooseLoginMethodView.UpdateMessagePanel(message);
        _loginScrollSnap.GoToView(_configurator.ChooseLoginMethodView);
    }

    public void ShowRegisterView()
    {
        UpdateFade(false);
        _backButtonCanvasGroup.alpha = 1f;
        _configurator.RegisterView.GetComponent<RegisterView>().ResetPanel();
        _loginScrollSnap.GoToView(_configurator.RegisterView);
    }

    public void ShowLoginView(bool loadingPanel = false)
    {
        UpdateFade(loadingPanel);
        _backButtonCanvasGroup.alpha = 1f;
        LoginView loginView = _configurator.LoginView.GetComponent<LoginView>();
        loginView.UpdateMessagePanel(string.Empty);
        _loginScrollSnap.GoToView(_configurator.LoginView);
    }

    public void ShowCustomizeProfileView()
    {
        UpdateFade(false);
        _backButtonCanvasGroup.alpha = 1f;
        _loginScrollSnap.GoToView(_configurator.CustomizeProfileView);
    }
    public void ShowRemindPasswordView()
    {
        UpdateFade(false);
        _backButtonCanvasGroup.alpha = 1f;
        _configurator.RemindPasswordView.GetComponent<RemindPasswordView>().ResetPanel();
        _loginScrollSnap.GoToView(_configurator.RemindPasswordView);
    }

    /// <summary>
    /// If the error arrives while the loading view is current, it goes to the choose-login view's
    /// panel. Otherwise the current view's UpdateMessagePanel gets it, which shows nothing in views
    /// that don't override it, such as CustomizeProfileView and ConnectionErrorView.
    /// </summary>
    public void ShowErrorMessage(string message)
    {
        UpdateFade(false);
        if (_loginScrollSnap.GetCurrentView() == _configurator.LoadingView)
        {
            _backButtonCanvasGroup.alpha = 0f;
            ChooseLoginMethodView chooseLoginMethodView = _configurator.ChooseLoginMethodView.GetComponent<ChooseLoginMethodView>();
            chooseLoginMethodView.UpdateMessagePanel(message);
            _loginScrollSnap.GoToView(_configurator.ChooseLoginMethodView);
        }
        else
        {
            MobileAuthenticationView currentView = _loginScrollSnap.GetCurrentView().GetComponent<MobileAuthenticationView>();
            currentView.UpdateMessagePanel(message);
        }
    }

    /// <summary>
    /// Holds the fields entered during registration. CustomizeProfileView reads Email, Pass, RePass
    /// and Login from it.
    /// </summary>
    public class RegisterData
    {
        public string Email;
        public string Pass;
        public string RePass;
        public string Login;
    }
}

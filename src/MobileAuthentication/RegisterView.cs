/*
 * Runs the registration screen. Each input is checked when the user finishes editing it, and the
 * error shown on a field is cleared when that field is selected again. The register button then
 * starts two chained server requests: account validation, then a login proposal. On success it
 * hands the credentials and proposed login to the views manager and opens profile customization.
 * Start must wire the listeners before ResetPanel clears the form. The per-field flags record
 * which fields have been edited, so a password field the user has not touched is not marked as an
 * error.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RegisterView : MobileAuthenticationView
{
    #region Serialized fields
    [SerializeField] private Button _register;
    [SerializeField] private Button _login;

    [SerializeField] private InputField _email;
    [SerializeField] private InputField _pass;
    [SerializeField] private InputField _rePass;

    [SerializeField] private Image _emailBg;
    [SerializeField] private Image _passBg;
    [SerializeField] private Image _rePassBg;

    [SerializeField] private Text _emailWarning;
    [SerializeField] private Text _passWarning;
    [SerializeField] private Text _rePassWarning;

    [SerializeField] private Sprite _bgNormal;
    [SerializeField] private Sprite _bgError;

    [SerializeField] private Text _globalError;
    #endregion

    #region private variables
    private bool _emailValidated;
    /// <summary>
    /// Set to true by the onEndEdit handler of its field and read by BothPasswordsValidation, so
    /// editing one password field only flags the other once that one has been edited too.
    /// </summary>
    private bool _passValidated;
    private bool _rePassValidated;
    #endregion

    /// <summary>
    /// Restores normal backgrounds, hides all three warnings, and clears the inputs and the global
    /// error label.
    /// </summary>
    public void ResetPanel()
    {
        _emailBg.sprite = _bgNormal;
        _passBg.sprite = _bgNormal;
        _rePassBg.sprite = _bgNormal;

        _emailWarning.enabled = false;
        _passWarning.enabled = false;
        _rePassWarning.enabled = false;

        _email.text = string.Empty;
        _pass.text = string.Empty;
        _rePass.text = string.Empty;
        _globalError.text = string.Empty;
    }

    public override void UpdateMessagePanel(string message)
    {
        // A null or empty message clears the label instead of leaving old text in it.
        _globalError.text = string.IsNullOrEmpty(message) ? string.Empty : message;
    }

    #region MonoBehavior Callbacks

    void Start()
    {
        // Switching to login passes loadingPanel false.
        _login.onClick.AddListener(() => Singleton<MobileAuthenticationViewsManager>.Instance.ShowLoginView(loadingPanel: false));
        _register.onClick.AddListener(ValidateRegistrationData);

        AddListenersToInputFields();

        ResetPanel();
    }

    #endregion

    #region Events

    private void AddListenersToInputFields()
    {
        // Each call adds another EventTrigger to the input objects, and Start is the only caller.
        var emailEvent = _email.gameObject.AddComponent<EventTrigger>();
        var passEvent = _pass.gameObject.AddComponent<EventTrigger>();
        var rePassEvent = _rePass.gameObject.AddComponent<EventTrigger>();
        var trigger = new EventTrigger.Entry();

        trigger = new EventTrigger.Entry();
        trigger.eventID = EventTriggerType.Select;
        trigger.callback.AddListener((eventData) =>
        {
            // Selecting the email field opens an email keyboard with autocorrection off, single
            // line and the secure flag set, and drops any earlier error shown on that field.
            TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.EmailAddress, false, false, true);
            _emailWarning.enabled = false;
            _emailBg.sprite = _bgNormal;
        });
        emailEvent.triggers.Add(trigger);

        trigger = new EventTrigger.Entry();
        trigger.eventID = EventTriggerType.Select;
        trigger.callback.AddListener((eventData) =>
        {
            TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true);
            _passWarning.enabled = false;
            _passBg.sprite = _bgNormal;
        });

        passEvent.triggers.Add(trigger);
        trigger = new EventTrigger.Entry();
        trigger.eventID = EventTriggerType.Select;
        trigger.callback.AddListener((eventData) =>
        {
            _rePassWarning.enabled = false;
            _rePassBg.sprite = _bgNormal;
            TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true);
        });
        rePassEvent.triggers.Add(trigger);

        // On end of edit, the field is marked as edited and its value is validated at once.
        _email.onEndEdit.AddListener((value) =>
        {
            _emailValidated = true;
            ValidateMailAddress(value);
        });

        _pass.onEndEdit.AddListener((value) =>
        {
            _passValidated = true;
            // The current repeat text is passed along, so changing the first password also
            // rechecks whether the two still match.
            BothPasswordsValidation(value, _rePass.text);
        });


        _rePass.onEndEdit.AddListener((value) =>
        {
            _rePassValidated = true;
            BothPasswordsValidation(_pass.text, value);
        }
            );
    }

    private void DeselectAllFields()
    {
        _email.DeactivateInputField();
    }

    void OnDestroy()
    {
        _login.onClick.RemoveAllListeners();
        _register.onClick.RemoveAllListeners();
    }
    #endregion

    #region ValidationMethods

    /// <summary>
    /// Only a password mismatch blocks the request. For example, "abc123" against "abc124" returns
    /// with no request and no message. Email and length warnings do not stop it.
    /// </summary>
    private void ValidateRegistrationData()
    {
        if (_pass.text != _rePass.text)
        {
            return;
        }

        // The fade stays on across both requests until OpenCustomizeProfileView or
        // OnValidationError turns it off.
        UpdateFade(true);
        var param = Singleton<MobileAppParams>.Instance.GetStartParams();
        NewAccountValidationFeed feed = new NewAccountValidationFeed(param.XmlHost, param.GameNumber);
        // On success the feed passes the email on to LoginProposalRequest, and any failure goes to
        // OnValidationError.
        feed.RequestAsync(LoginProposalRequest, OnValidationError, _email.text, _pass.text);
    }

    private void LoginProposalRequest(string email)
    {
		
        var param = Singleton<MobileAppParams>.Instance.GetStartParams();
        LoginProposalFeed feed = new LoginProposalFeed(param.XmlHost, param.GameNumber);
        feed.RequestAsync(OpenCustomizeProfileView, OnValidationError, email);
    }

    /// <summary>
    /// The fields are read again when the response arrives, so edits made during the request are
    /// what get stored.
    /// </summary>
    private void OpenCustomizeProfileView(string proposedLogin)
    {
        UpdateFade(false);

        var data = new MobileAuthenticationViewsManager.RegisterData();
        data.Email = _email.text;
        data.Pass = _pass.text;
        data.RePass = _rePass.text;
        data.Login = proposedLogin;

        Singleton<MobileAuthenticationViewsManager>.Instance.Credentials = data;
        Singleton<MobileAuthenticationViewsManager>.Instance.ShowCustomizeProfileView();
    }

    private void OnValidationError(string error)
    {
        UpdateFade(false);
        UpdateMessagePanel(error);
    }

    /// <summary>
    /// An invalid email gets the empty-field key when blank and the incorrect-email key otherwise.
    /// The valid path only hides the warning, and the background is reset when the field is
    /// selected.
    /// </summary>
    private void ValidateMailAddress(string email)
    {
        RegexUtilities reg = new RegexUtilities();
        var isValid = reg.IsValidEmail(email);

        if (isValid)
        {
            _emailWarning.enabled = false;
        }
        else
        {
            _emailWarning.GetComponent<LocalizableText>().IDS = email.Length > 0 ? "IDS_MOBILE_INCORRECT_EMAIL" : "IDS_MOBILE_EMPTY_FIELD";;
            _emailWarning.enabled = true;
            _emailBg.sprite = _bgError;
        }
    }

    private void ValidatePassword(string pass)
    {
        // Six characters is the minimum: length 0 gives the empty-field key, lengths 1 to 5 give
        // too-short, and 6 or more pass.
        if (pass.Length < 6)
        {
            _passWarning.GetComponent<LocalizableText>().IDS = pass.Length == 0 ? "IDS_MOBILE_EMPTY_FIELD" : "IDS_MOBILE_TOO_SHORT";
            _passWarning.enabled = true;
            _passBg.sprite = _bgError;
        }
        else
        {
            _passWarning.enabled = false;
            _passBg.sprite = _bgNormal;
        }
    }

    private void ValidateRePassword(string pass, string rePass)
    {
        // An empty repeat is reported as empty even if the first password is also empty.
        // Otherwise, the case-sensitive ordinal Equals decides whether the two differ.
        if (rePass.Length == 0 || !pass.Equals(rePass))
        {
            _rePassWarning.GetComponent<LocalizableText>().IDS = rePass.Length == 0 ? "IDS_MOBILE_EMPTY_FIELD" : "IDS_MOBILE_DIFFERENT_PASSWORDS";
            _rePassWarning.enabled = true;
            _rePassBg.sprite = _bgError;
        }
        else
        {
            _rePassWarning.enabled = false;
            _rePassBg.sprite = _bgNormal;
        }
    }

    /// <summary>
    /// Each check runs only for a field that has already fired onEndEdit.
    /// </summary>
    private void BothPasswordsValidation(string pass, string rePass)
    {
        if (_passValidated)
        {
            ValidatePassword(pass);
        }
        if (_rePassValidated)
        {
            ValidateRePassword(pass, rePass);
        }
    }




    #endregion
}

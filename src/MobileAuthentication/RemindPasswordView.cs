/*
 * Drives the password reminder screen: the nickname or email typed in is sent to the server, and
 * the result message is shown in a panel. The fade covers the request. A success swaps the remind
 * button for an OK button that returns to login and hides the register button, while an error
 * keeps the buttons as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 

public class RemindPasswordView : MobileAuthenticationView {

    #region Serialized fields

    [SerializeField] private InputField _nickOrEmail;

    [SerializeField] private Button _remindButton;
    [SerializeField] private Button _registerButton;
    [SerializeField] private Button _okButton;

    [SerializeField] private Text _errorText;
    [SerializeField] private GameObject _errorPanel;

    #endregion

    /// <summary>
    /// Hides the message panel, shows the remind button again in place of OK, removes the fade and
    /// clears the input.
    /// </summary>
    public void ResetPanel()
    {
        _errorText.text = string.Empty;
        _errorPanel.SetActive(false);

        _okButton.gameObject.SetActive (false);
        _remindButton.gameObject.SetActive (true);

        UpdateFade (false);

        _nickOrEmail.text = string.Empty;
    }
		
    void Start ()
    {
        UpdateFade (false);
        _errorPanel.SetActive (false);
        _okButton.gameObject.SetActive(false);

        // The fade is turned on before the request, and both OnSuccess and OnError turn it off.
        _remindButton.onClick.AddListener(() => {
            UpdateFade(true);
			var param = Singleton<MobileAppParams>.Instance.GetStartParams();

            PasswordRemindFeed _feed = new PasswordRemindFeed (param.XmlHost, param.GameNumber);
			// The text is sent as typed, with no local check.
			_feed.RequestAsync(OnSuccess, OnError, _nickOrEmail.text);
        });

        _registerButton.onClick.AddListener(() => 
            {
                Singleton<MobileAuthenticationViewsManager>.Instance.ShowRegisterView();
            });

        _okButton.onClick.AddListener(() => Singleton<MobileAuthenticationViewsManager>.Instance.ShowLoginView(loadingPanel: false));
        AddListenersToInputFields ();
    }
    private void AddListenersToInputFields()
    {
        var emailEvent = _nickOrEmail.gameObject.AddComponent<EventTrigger>();
        var trigger = new EventTrigger.Entry();

        trigger = new EventTrigger.Entry();
        trigger.eventID = EventTriggerType.Select;
        trigger.callback.AddListener((eventData) =>
            {
                TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.EmailAddress, false, false, true);
            });
        emailEvent.triggers.Add(trigger);
    }

    void OnDestroy(){
        _remindButton.onClick.RemoveAllListeners ();
        _registerButton.onClick.RemoveAllListeners ();
        _okButton.onClick.RemoveAllListeners ();
    }

    /// <summary>
    /// The success message shares the error panel. Hiding register and showing OK leaves the user
    /// only the way back to login.
    /// </summary>
    private void OnSuccess(string message)
    {
        UpdateFade(false);

        _errorPanel.SetActive(true);
        _errorText.text = message;
        _registerButton.gameObject.SetActive(false);
        _okButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// The error code is not used; only the message text is shown.
    /// </summary>
    private void OnError(int errorCode, string message)
    {
        UpdateFade(false);

        _errorPanel.SetActive(true);
        _errorText.text = message;
    }
}

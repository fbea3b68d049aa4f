/*
 * Shows a connection or maintenance message with a refresh button that runs a retry action
 * supplied by the caller. UpdateConectionError stores the message and callback, re-enables the
 * button and hides the fade. Refresh shows the fade, disables the button and waits 0.8 seconds in
 * a coroutine before invoking the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionErrorView : MobileAuthenticationView
{
    [SerializeField] private LocalizableText _title;
    [SerializeField] private Text _message;
    [SerializeField] private Button _refresh;
    private System.Action _onRetry;
    private Coroutine _refreshCoroutine;

    public void UpdateConectionError(string message, System.Action onRetry)
    {
        _message.text = message;
        _onRetry = onRetry;
        _refresh.gameObject.SetActive(true);
        _refresh.interactable = true;
        OnUpdateFade(false);
    }

    private void Start()
    {
        _refresh.onClick.AddListener(Refresh);
    }

    private void OnDestroy()
    {
        _onRetry = null;
        _refresh.onClick.RemoveListener(Refresh);
    }

    private void Refresh()
    {
        // A pending refresh makes further taps do nothing, so the callback runs once per wait.
        if (_refreshCoroutine != null)
        {
            return;
        }

        OnUpdateFade(true);
        _refresh.interactable = false;
        _refreshCoroutine = StartCoroutine(RefreshCoroutine());
    }

    private IEnumerator RefreshCoroutine()
    {
        yield return new WaitForSeconds(0.8f);
        if (_onRetry != null)
        {
            _onRetry();
        }

        _refreshCoroutine = null;
    }
}

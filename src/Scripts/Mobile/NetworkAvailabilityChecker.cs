/*
 * Checks network reachability before calling a stored callback. If no network is reachable, it
 * shows a connection error view whose retry reruns the check with the same callback. Otherwise it
 * waits for the end of the frame and calls the callback. Starting a new check stops a pending one,
 * so the callback is not run twice.
 */
using UnityEngine;
using System;
using System.Collections;

public class NetworkAvailabilityChecker : Singleton<NetworkAvailabilityChecker>
{
    private Action _onConnectionStable;
    private string _testHost;

    private Coroutine _checkNetworkCoroutine;

    public void CheckNetworkAvailability(string testHost, Action onConnectionStable)
    {
        _onConnectionStable = onConnectionStable;
        _testHost = testHost;

        CheckNetworkAvailability();
    }

    private void CheckNetworkAvailability()
    {
        if (_checkNetworkCoroutine != null)
        {
            // Stops a check still waiting for frame end, which would otherwise call the newly
            // stored callback a second time.
            StopCoroutine(_checkNetworkCoroutine);
            _checkNetworkCoroutine = null;
        }

        _checkNetworkCoroutine = StartCoroutine(CheckNetworkAvailabilityCoroutine());
    }

    private IEnumerator CheckNetworkAvailabilityCoroutine()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NetworkNotAvailable();
        }
        else
        {
            yield return new WaitForEndOfFrame();
            _onConnectionStable();
        }   
    }

    private void NetworkNotAvailable()
    {
        Singleton<MobileAuthenticationViewsManager>.Instance.ShowConnectionErrorView(LocalizationManager.GetText("IDS_MOBILE_NETWORK_NOT_REACHABLE"), CheckNetworkAvailability);
    }
}

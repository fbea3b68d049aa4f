/*
 * Reference-counts requests for one shared connection-loader window: the first show creates and
 * opens it, and once each show is matched by a hide it closes after one second, unless another
 * show arrives first.
 */
using System.Collections;
using UnityEngine;

public class ConnectionLoaderService : Singleton<ConnectionLoaderService>
{
    static bool _connectionLoaderVisible = false;
    private static ConnectionLoaderView _view;
    /// <summary>
    /// Outstanding show calls; hides never take it below zero.
    /// </summary>
    private static int _viewCounter = 0;

    public static void ShowConnectionLoader()
    {
        _viewCounter++;
        // Cancels any pending delayed close, keeping the window open.
        Singleton<ConnectionLoaderService>.Instance.StopAllCoroutines();

        if (!_connectionLoaderVisible)
        {
            _view = Singleton<WindowViewFactory>.Instance.CreateConnectionLoader() as ConnectionLoaderView;
            Singleton<WindowsManager>.Instance.ShowWindow(_view);
            _connectionLoaderVisible = true;
        }
    }

    public static void HideConnectionLoader()
    {
        if (_viewCounter > 0)
        {
            _viewCounter--;
        }

        if (_connectionLoaderVisible && _viewCounter == 0)
        {
            Singleton<ConnectionLoaderService>.Instance.StopAllCoroutines();
            Singleton<ConnectionLoaderService>.Instance.StartCoroutine(HideConnectionLoaderCoroutine());
        }
    }

    static IEnumerator HideConnectionLoaderCoroutine()
    {
        // A show during this wait stops the coroutine, so the window stays.
        yield return new WaitForSeconds(1f);
        Singleton<WindowsManager>.Instance.CloseWindow(_view);
        _connectionLoaderVisible = false;
    }
}

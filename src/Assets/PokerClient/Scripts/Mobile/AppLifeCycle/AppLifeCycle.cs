/*
 * Base for the app's startup flow: RoomsReady connects to the virtual lobby, and a successful
 * connection starts the subclass's VirtualLobbyConnectedCoroutine, while close and reject go to
 * overridable handlers. It also keeps a single game scene instance and passes the session's
 * analytics values to each event factory.
 */
using UnityEngine;
using System.Collections;

public abstract class AppLifeCycle : MonoBehaviour
{
    /// <summary>
    /// Shared across all instances; Awake clears it, and this class never sets it back to true.
    /// </summary>
    public static bool IsAppClosed = true;

    [SerializeField]
    protected GameScenePrefab _gameScenePrefab;
    private GameObject _gameScene;

    protected virtual void Awake()
    {
        IsAppClosed = false;
    }

    protected virtual void RoomsReady()
    {
        ConnectionManager.Instance.ConnectToVirtualLobby(VirtualLobbyConnected, VirtualLobbyClosed, VirtualLobbyConnectionReject);
    }

    /// <summary>
    /// Does nothing by default; AppLifeCycleMobile overrides it to record the error and show the
    /// message.
    /// </summary>
    protected virtual void VirtualLobbyConnectionReject(string message)
    {
        
    }

    protected void VirtualLobbyConnected()
    {
        StartCoroutine(VirtualLobbyConnectedCoroutine());
    }

    protected abstract IEnumerator VirtualLobbyConnectedCoroutine();
	protected abstract void VirtualLobbyClosed();
    
    #region FUNCTIONS
    /// <summary>
    /// The scene is instantiated only on the first call and reused after that; each call moves it
    /// to the first position among its siblings.
    /// </summary>
    protected virtual void InstantiateGameScene()
    {
        if (_gameScene == null)
        {
            _gameScene = Instantiate(_gameScenePrefab.gameObject);
        }
        _gameScene.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Each factory receives the same seven values; only EFDebug also gets source and referer.
    /// </summary>
    protected void InitializeAnalyticsFactories(int playerID, int affiliateID, string localeChain, string accessSource, string timeZone, uint newUserInfo, int gameNumber, string source, string referer)
    {
        EFGamePreparation.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFGame.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFGameStop.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFView.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFSettings.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFShop.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFUI.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFDebug.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber, source, referer);
        EFSocial.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFBonus.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
        EFTutorial.Instance.Initialize(playerID, affiliateID, localeChain, accessSource, timeZone, newUserInfo, gameNumber);
    }
    #endregion
}

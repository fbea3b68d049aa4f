/*
 * Drives the lobby's play-now button. Setting CanAfford switches the button's right-panel text,
 * icon and colour between a green start-game look and a red buy-gamechips look. The start-game
 * icon is chosen from the GameType written beforehand, so GameType has to be set before CanAfford
 * for the icon to match.
 */
using UnityEngine;

class PlayNowButtonController : MonoBehaviour
{
    #region Inspector Editable
    [SerializeField]
    private Sprite _texasIcon;
    [SerializeField]
    private Sprite _omahaIcon;
    [SerializeField]
    private Sprite _buyIcon;

    [SerializeField]
    private string _startGameIDS;
    [SerializeField]
    private string _buyGamechipsIDS;

    [SerializeField]
    private GradientButtonInstantiator _button;
    #endregion

    private bool _canAfford;
    private GameType _gameType = GameType.UNDEFINED;

    public GameType GameType
    {
        set { _gameType = value; }
    }

    public bool CanAfford
    {
        get { return _canAfford; }
        // Only this setter refreshes the button, so setting GameType alone leaves the shown icon
        // as it was.
        set
        {
            _canAfford = value;
            _button.SetRightPanelIDS(value ? _startGameIDS : _buyGamechipsIDS);
            _button.Icon = value ? GetGameIcon() : _buyIcon;
            _button.SetColor(value ? GradientButton.GradientButtonColor.GreenLight : GradientButton.GradientButtonColor.RedLight);
        }
    }

    public GradientButtonInstantiator Button
    {
        get { return _button; }
    }

    /// <summary>
    /// UNDEFINED and any other unlisted game type fall back to the Texas icon.
    /// </summary>
    private Sprite GetGameIcon()
    {
        switch (_gameType)
        {
            case GameType.POKER_TEXAS:
                return _texasIcon;
            case GameType.POKER_OMAHA:
                return _omahaIcon;
            default:
                return _texasIcon;
        }
    }
}

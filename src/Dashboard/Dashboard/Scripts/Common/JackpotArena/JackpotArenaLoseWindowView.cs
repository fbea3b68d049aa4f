/*
 * Shows the player's placement after losing in a jackpot arena and offers play buttons built from
 * the arena config found by the model's template id. If no config is found or it is inactive, both
 * button panels are hidden. A round 0 config offers a paid replay of the preliminary and, when a
 * next-round config exists, an entry into the next round; a later round offers one replay that
 * uses a ticket when the player holds one. Each play button first closes the window and
 * disconnects from the table, then starts the arena through JackpotArenaUtilities.
 */
using UnityEngine;
using UnityEngine.UI;

internal class JackpotArenaLoseWindowView : BaseWindowView<JackpotArenaLoseWindowModel,
    JackpotArenaLoseWindowController<JackpotArenaLoseWindowModel>>
{
    [SerializeField]
    private GradientButtonInstantiator _playAgainButton;
    
    [SerializeField]
    private GradientButtonInstantiator _playArenaButton;
    
    [SerializeField]
    private GameObject _playAgainPanel;
    
    [SerializeField]
    private GameObject _playArenaPanel;
    
    [SerializeField]
    private LocalizableText _playAgainTitle;
    
    [SerializeField]
    private Text _placementText;
    
    [SerializeField]
    private Button _closeButton;
    
    [SerializeField]
    private Sprite _goldSprite;
    
    [SerializeField]
    private Sprite _gcSprite;
    
    [SerializeField]
    private Sprite _goldenTicketSprite;
    
    [SerializeField]
    private Sprite _silverTicketSprite;
    
    [SerializeField]
    private Sprite _bronzeTicketSprite;
    
    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;
    
    /// <summary>
    /// Assigned nowhere in this class; the shown cost comes from UpdateCost instead.
    /// </summary>
    private long _cost;
    
    /// <summary>
    /// Set in Bind and read by every click handler and icon helper below.
    /// </summary>
    private JackpotArenaConfig _jackpotArenaConfig;
    
    protected override void Awake()
    {
        base.Awake();
        _closeButton.onClick.AddListener(CloseWindow);
        _playAgainButton.OnClick.AddListener(PlayAgainClick);
        _playArenaButton.OnClick.AddListener(PlayArenaClick);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _closeButton.onClick.RemoveListener(CloseWindow);
        _playAgainButton.OnClick.RemoveListener(PlayAgainClick);
        _playArenaButton.OnClick.RemoveListener(PlayArenaClick);
    }
    
    protected override void Bind()
    {
        base.Bind();
        // May be null; the branch below hides both button panels in that case.
        _jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(Model.TemplateId);
        _placementText.text = Model.Placement.ToString();
        if (_jackpotArenaConfig != null && _jackpotArenaConfig.IsActive)
        {
            // Starts with this round's buy-in; in round 0 it is replaced by the next round's
            // buy-in when that config exists.
            _specialOfferWindowPanel.UpdateBuyIn(_jackpotArenaConfig.BuyinValue);
            _playAgainPanel.SetActive(true);
            // Round 0 is the preliminary: the replay is paid, shown with the gamechip icon and the
            // formatted buy-in.
            if (_jackpotArenaConfig.Round == 0)
            {
                _playAgainTitle.IDS = "IDS_PRELIMINARY";
                _playAgainButton.Icon = _gcSprite;
                _playAgainButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(_jackpotArenaConfig.BuyinValue, "undefined"));
                var nextRoundConfig =
                    Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
                        .GetJackpotArenaNextRoundConfig(Model.TemplateId);
                if (nextRoundConfig != null)
                {
                    // The arena panel is only switched on here, when a next-round config exists,
                    // and it shows that round's buy-in with the gold icon.
                    _playArenaPanel.SetActive(true);
                    _playArenaButton.Icon = _goldSprite;
                    _playArenaButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(nextRoundConfig.BuyinValue, "undefined"));
                    _specialOfferWindowPanel.UpdateBuyIn(nextRoundConfig.BuyinValue);
                }
            }
            else
            {
                // Later rounds hide the arena panel, and the replay icon and cost depend on
                // whether a ticket is held.
                _playAgainTitle.IDS = "IDS_JACKPOT_ARENA";
                _playArenaPanel.SetActive(false);
                UpdateArenaCardPlayButton();
            }
        }
        else
        {
            _playAgainPanel.SetActive(false);
            _playArenaPanel.SetActive(false);
        }
    }
    
    /// <summary>
    /// Closes the window before disconnecting from the model's table; every play handler calls this
    /// first.
    /// </summary>
    private void OnCloseWindow()
    {
        CloseWindow();
        Controller.CloseTable(Model.TableGID);
    }
    
    private void PlayArenaClick()
    {
        OnCloseWindow();
        ArenaPlayClick("lose");
    }
    
    /// <summary>
    /// The config round picks the start path: round 0 replays the preliminary, later rounds rejoin
    /// the arena with source "loseArena".
    /// </summary>
    private void PlayAgainClick()
    {
        OnCloseWindow();
        if (_jackpotArenaConfig.Round == 0)
        {
            EliminationPlayClick();
        }
        else
        {
            ArenaPlayClick("loseArena");
        }
    }
    
    /// <summary>
    /// With a ticket, the button shows the arena's ticket sprite and no cost; without one, the gold
    /// sprite and the buy-in.
    /// </summary>
    public void UpdateArenaCardPlayButton()
    {
        UpdateCost();
        var useTicket = IsTicketAvailable();
        if (useTicket)
        {
            _playAgainButton.Icon = GetTicketSprite();
        }
        else
        {
            _playAgainButton.Icon = _goldSprite;
        }
    }
    
    /// <summary>
    /// Maps the arena type string to its ticket sprite; any type other than "bronze" or "silver"
    /// gets the golden one.
    /// </summary>
    private Sprite GetTicketSprite()
    {
        switch (_jackpotArenaConfig.ArenaType)
        {
            case "bronze":
                return _bronzeTicketSprite;
            case "silver":
                return _silverTicketSprite;
            default:
                return _goldenTicketSprite;
        }
    }
    
    private bool IsTicketAvailable()
    {
        return JackpotArenaUtilities.GetTicketCount(_jackpotArenaConfig.ArenaType) > 0;
    }
    
    /// <summary>
    /// Clears the cost label when a ticket will be used, otherwise shows the formatted buy-in.
    /// </summary>
    private void UpdateCost()
    {
        var useTicket = IsTicketAvailable();
        if (useTicket)
        {
            _playAgainButton.SetLeftPanelIDS(string.Empty);
        }
        else
        {
            _playAgainButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(_jackpotArenaConfig.BuyinValue, "undefined"));
        }
    }
    
    private void EliminationPlayClick()
    {
        // Unlike ArenaPlayClick, only the third flag is set and the fourth is false, and the
        // source is fixed to "lose".
        JackpotArenaUtilities.PlayArena(_jackpotArenaConfig.ArenaType, false, true, false, false, "lose", false);
    }
    
    private void ArenaPlayClick(string source)
    {
        // The ticket count is read again at click time, so the choice follows the current count
        // rather than the icon chosen in Bind.
        var useTicket = JackpotArenaUtilities.GetTicketCount(_jackpotArenaConfig.ArenaType) > 0;
        JackpotArenaUtilities.PlayArena(
            _jackpotArenaConfig.ArenaType, 
            false,
            false,
            useTicket,
            false,
            source,
            false);
    }
}

/*
 * Shows the window that follows a won jackpot arena round: the prize amount as formatted money,
 * and a ticket image picked from the prize type. Awake attaches the button listeners and OnDestroy
 * removes them. Bind uses the model's template id to fetch the arena config and the next-round
 * config from the shared dashboard models container. The arena config then decides whether the
 * play-next-round panel shows, which icon its button carries, and which arena type is started once
 * this window and its table are closed.
 */
using UnityEngine;
using UnityEngine.UI;

internal class JackpotArenaRoundWinWindowView : BaseWindowView<JackpotArenaRoundWinWindowModel,
    JackpotArenaRoundWinWindowController<JackpotArenaRoundWinWindowModel>>
{
    [SerializeField]
    private Button _closeButton;
    
    [SerializeField]
    private GradientButtonInstantiator _playNextRoundButton;
    
    [SerializeField]
    private GameObject _playNextRoundPanel;
    
    [SerializeField]
    private Text _gamechipsPrizeText;
    
    [SerializeField]
    private Image _ticketPrizeImage;
    
    [SerializeField]
    private Sprite _bronzeTicket;
    
    [SerializeField]
    private Sprite _silverTicket;
    
    [SerializeField]
    private Sprite _goldTicket;
    
    [SerializeField]
    private Sprite _goldenTicketSprite;
    
    [SerializeField]
    private Sprite _silverTicketSprite;
    
    [SerializeField]
    private Sprite _bronzeTicketSprite;
    
    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;
    
    /// <summary>
    /// Set on each Bind from the model's template id, and may be null; a null config hides the
    /// play-next-round panel.
    /// </summary>
    private JackpotArenaConfig _jackpotArenaConfig;
    
    protected override void Awake()
    {
        base.Awake();
        // The close button only closes the window; the table is closed through OnCloseWindow,
        // which only PlayNextRound reaches.
        _closeButton.onClick.AddListener(CloseWindow);
        _playNextRoundButton.OnClick.AddListener(PlayNextRound);
    }
    
    protected override void Bind()
    {
        base.Bind();
        _jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(Model.TemplateId);
        _gamechipsPrizeText.text = Utilities.FormatMoneyDelimiter(Model.Prize, "undefined");
        _ticketPrizeImage.sprite = GetTicketSprite(Model.TicketType);
        UpdateButtons();
        var nextRoundConfig =
            Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaNextRoundConfig(Model.TemplateId);
        // The buy-in is pushed to the offer panel only when a next-round config exists; otherwise
        // the panel's buy-in is left unchanged.
        if (nextRoundConfig != null)
        {
            _specialOfferWindowPanel.UpdateBuyIn(nextRoundConfig.BuyinValue);
        }
    }
    
    private void UpdateButtons()
    {
        // True only when a config was found and it is active; a missing config gives false.
        var showButtons = _jackpotArenaConfig != null && _jackpotArenaConfig.IsActive;
        _playNextRoundPanel.SetActive(showButtons);
        _playNextRoundButton.SetLeftPanelIDS("1");
        _playNextRoundButton.Icon = GetTicketSprite();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // RemoveAllListeners also clears any listener not added in Awake.
        _closeButton.onClick.RemoveAllListeners();
        _playNextRoundButton.OnClick.RemoveAllListeners();
    }
    
    private Sprite GetTicketSprite(TournamentPrizeType ticketType)
    {
        // Any prize type other than the three arena tickets gives null, so the prize image gets no
        // sprite.
        switch (ticketType)
        {
            case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
                return _bronzeTicket;
            case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
                return _silverTicket;
            case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
                return _goldTicket;
            default:
                return null;
        }
    }
    
    private void OnCloseWindow()
    {
        CloseWindow();
        Controller.CloseTable(Model.TableGID);
    }
    
    private void PlayNextRound()
    {
        // The window and its table are closed before the next arena starts.
        OnCloseWindow();
        // Read when the button is pressed: a count of zero or less starts the arena without a
        // ticket.
        var useTicket = JackpotArenaUtilities.GetTicketCount(_jackpotArenaConfig.ArenaType) > 0;
        JackpotArenaUtilities.PlayArena(
            _jackpotArenaConfig.ArenaType,
            false,
            false,
            useTicket,
            false,
            "win",
            false);
    }
    
    private Sprite GetTicketSprite()
    {
        // Any arena type string other than "bronze" or "silver" falls to the golden sprite.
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
}

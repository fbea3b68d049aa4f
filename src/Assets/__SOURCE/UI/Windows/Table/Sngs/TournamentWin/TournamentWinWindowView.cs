/*
 * Fills a tournament win window from its model. Parallel prize type and value arrays are summed
 * per kind into chips, gold and tickets, and each kind's panel is shown only when that kind is
 * present, with plus signs between visible panels. The placement goes into the win text, and the
 * tournament's buy-in, found through the table ID, is passed to the special offer panel. Closing
 * by either button also asks the controller to close the table.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentWinWindowView : BaseWindowView<TournamentWinWindowModel, TournamentWinWindowController<TournamentWinWindowModel>>
{
    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private GradientButtonInstantiator _okButton;

    [SerializeField]
    private Text _gamechipsPrizeText;

    [SerializeField]
    private Image _gamechipsImage;

    [SerializeField]
    private Text _goldPrizeText;

    [SerializeField]
    private Image _goldImage;

    [SerializeField]
    private Text _plus1;

    [SerializeField]
    private Text _plus2;

    [SerializeField]
    private Image _ticketPrizeImage;

    [SerializeField]
    private LocalizableText _ticketPrizeText;

    [SerializeField]
    private Sprite _bronzeTicket;

    [SerializeField]
    private Sprite _silverTicket;

    [SerializeField]
    private Sprite _goldTicket;

    [SerializeField]
    private LocalizableText _winPlaceText;

    [SerializeField]
    private GameObject _gamechipsPanel;

    [SerializeField]
    private GameObject _goldPanel;

    [SerializeField]
    private GameObject _ticketPanel;

    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;

    /// <summary>
    /// Both buttons lead here, so dismissing the window always closes the table too.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        Controller.CloseTable();
    }

    protected override void Awake()
    {
        base.Awake();

        _closeButton.onClick.AddListener(CloseWindow);
        _okButton.OnClick.AddListener(CloseWindow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _closeButton.onClick.RemoveAllListeners();
        _okButton.OnClick.RemoveAllListeners();
    }

    protected override void Bind()
    {
        base.Bind();

        UpdatePrizes();

        // The buy-in lookup goes from table ID to tournament ID; when no tournament data is found,
        // the special offer panel keeps its previous value.
        TournamentData tournamentData = TournamentsManager.Instance.GetTournamentData(TableManager.Instance.TournamentIDFromTableGID(Model.TableGID));
        if (tournamentData != null)
        {
            _specialOfferWindowPanel.UpdateBuyIn(tournamentData.BuyIn);
        }
    }

    private void UpdatePrizes()
    {
        // All panels start hidden so that only kinds present in this model's prizes are shown.
        _gamechipsPanel.SetActive(false);
        _goldPanel.SetActive(false);
        _ticketPanel.SetActive(false);

        long goldTokensPrize = 0;
        long gamechipsPrize = 0;
        int ticketPrize = 0;

        // PrizeTypes[i] and PrizeValues[i] describe the same prize; types not handled below are
        // ignored.
        for (int i = 0; i < Model.PrizeTypes.Length; ++i)
        {
            switch(Model.PrizeTypes[i])
            {
                case TournamentPrizeType.ETP_GAME_CHIPS:
                    _gamechipsPanel.SetActive(true);
                    gamechipsPrize += Model.PrizeValues[i];
                    break;

                case TournamentPrizeType.ETP_VIP_GOLD:
                    _goldPanel.SetActive(true);
                    goldTokensPrize += Model.PrizeValues[i];
                    break;

                case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
                case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
                case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
                    _ticketPanel.SetActive(true);
                    // With several ticket entries, the sprite of the last one is shown, while
                    // their counts are added together.
                    _ticketPrizeImage.sprite = GetTicketSprite(Model.PrizeTypes[i]);
                    ticketPrize += (int)Model.PrizeValues[i];
                    break;
            }
        }

        _gamechipsPrizeText.text = Utilities.FormatMoneyDelimiter(gamechipsPrize, "undefined");
        _goldPrizeText.text = Utilities.FormatMoneyDelimiter(goldTokensPrize, "undefined");
        // A single ticket uses the plain ticket key; any other count is prefixed, for example 3
        // gives "3x " followed by the localized ticket text.
        _ticketPrizeText.IDS = ticketPrize == 1 ? "IDS_TICKET" : ticketPrize + "x " + LocalizationManager.GetText("IDS_TICKET");

        // The first plus follows the chips panel when gold or tickets are also shown, and the
        // second sits between tickets and gold. For example, chips and gold show only the first,
        // and all three show both.
        _plus1.gameObject.SetActive(_gamechipsPanel.activeSelf && (_ticketPanel.activeSelf || _goldPanel.activeSelf));
        _plus2.gameObject.SetActive(_ticketPanel.activeSelf && _goldPanel.activeSelf);

        UpdateWinText();
    }

    /// <summary>
    /// Placement is filled in as parameter 0 of the localized win text; the method is virtual so a
    /// subclass can replace it.
    /// </summary>
    protected virtual void UpdateWinText()
    {
        _winPlaceText.SetParameter(0, Model.Placement.ToString());
    }

    /// <summary>
    /// Maps each arena ticket type to its sprite and returns null for any other type.
    /// </summary>
    private Sprite GetTicketSprite(TournamentPrizeType ticketType)
    {
        switch (ticketType)
        {
            case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
                return _bronzeTicket;

            case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
                return _silverTicket;

            case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
                return _goldTicket;
        }

        return null;
    }
}

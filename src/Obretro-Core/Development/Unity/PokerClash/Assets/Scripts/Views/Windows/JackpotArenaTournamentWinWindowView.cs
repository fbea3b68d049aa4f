/*
 * Shows the window after a jackpot arena tournament win: the top three players' avatars and nicks,
 * the prize, a play-again or trophy-claim button, and an arena points progress bar. Bind loads the
 * arena config for the model's template and reads the shared GrindManager grind state. It then
 * shows either the ready-to-claim panel or the progress panel, and in the second case subscribes
 * to the arena points delta. Each delta change builds a DOTween sequence that animates the fill
 * and a "+N" counter, then either switches to the ready-to-claim panel or restores the
 * "points/required" text, and finally resets the delta. OnDestroy and Unbind remove the listeners
 * again.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class JackpotArenaTournamentWinWindowView : BaseWindowView<JackpotArenaTournamentWinWindowModel, JackpotArenaTournamentWinWindowController<JackpotArenaTournamentWinWindowModel>>
{
    /// <summary>
    /// Seconds for the fill bar and "+N" counter animations, and for the pause that follows them.
    /// </summary>
    private const float ANIMATION_DURATION = 1f;
    /// <summary>
    /// Seconds for each fade of the points text and trophy panels, and for the short pauses between
    /// those fades.
    /// </summary>
    private const float TEXT_FADE_DURATION = 0.125f;

    [SerializeField]
    private SpriteFromUrlDownloader _firstPlayerAvatarImage;
    [SerializeField]
    private SpriteFromUrlDownloader _secondPlayerAvatarImage;
    [SerializeField]
    private SpriteFromUrlDownloader _thirdPlayerAvatarImage;
    [SerializeField]
    private TextScroller _firstPlayerNick;
    [SerializeField]
    private TextScroller _secondPlayerNick;
    [SerializeField]
    private TextScroller _thirdPlayerNick;
    [SerializeField]
    private GradientButtonInstantiator _playAgainButton;
    [SerializeField]
    private GameObject _playAgainPanel;
    [SerializeField]
    private Text _prizeText;
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Glower _winGlow = null;
    [SerializeField]
    private Sprite _goldSprite = null;
    [SerializeField]
    private Sprite _goldenTicketSprite = null;
    [SerializeField]
    private Sprite _silverTicketSprite = null;
    [SerializeField]
    private Sprite _bronzeTicketSprite = null;
    [SerializeField]
    private Text _arenaPoints;
    [SerializeField]
    private Image _arenaFill;
    [SerializeField]
    private CanvasGroup _trophyProgressPanel;
    [SerializeField]
    private CanvasGroup _trophyReadyToClaimPanel;
    [SerializeField]
    private LocalizableText _trophyReadyToClaimLocalizableText;
    [SerializeField]
    private GameObject _grindInfoPanel;
    [SerializeField]
    private GradientButtonInstantiator _grindClaimButton;
    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;

    /// <summary>
    /// Config for Model.TemplateId, loaded in Bind; UpdateButton checks it for null, while the
    /// ticket and cost helpers read it directly.
    /// </summary>
    private JackpotArenaConfig _jackpotArenaConfig;
    /// <summary>
    /// The running points animation, kept so OnDestroy can finish and release it.
    /// </summary>
    private Sequence _pointsSequence;

    protected override void Awake()
    {
        base.Awake();
        _closeButton.onClick.AddListener(CloseWindow);
        _playAgainButton.OnClick.AddListener(PlayAgain);
        _grindClaimButton.OnClick.AddListener(OpenClaimArenaTrophyWindow);
        ShowWinning();
        // Both trophy panels start hidden until Bind decides which one to show from the grind
        // state.
        _trophyProgressPanel.alpha = 0f;
        _trophyReadyToClaimPanel.alpha = 0f;
    }

    private void OpenClaimArenaTrophyWindow()
    {
        // The window closes first, and then the collection window opens at the current milestone;
        // the claim button is only shown once that milestone is completed.
        CloseWindow();
        Singleton<WindowViewFactory>.Instance.CreateJackpotArenaGrindCollectionWindow(Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentMilestone());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A non-null sequence means a delta animation was started; Kill(true) jumps it to its end
        // state before releasing it, and the delta is reset here as the sequence's last callback
        // would have done.
        if (_pointsSequence != null)
        {
            _pointsSequence.Kill(true);
            _pointsSequence = null;
            Singleton<GrindManager>.Instance.ResetArenaPointsDelta();
        }
        _closeButton.onClick.RemoveListener(CloseWindow);
        _playAgainButton.OnClick.RemoveListener(PlayAgain);
        _grindClaimButton.OnClick.RemoveListener(OpenClaimArenaTrophyWindow);
    }

    protected override void Bind()
    {
        base.Bind();
        // The trophy progress area is shown only while the arena trophy collection is not yet
        // completed.
        _grindInfoPanel.SetActive(!Singleton<GrindManager>.Instance.JackpotArenaGrind.IsCollectionCompleted());

        // Loaded before UpdateButton below, which uses this config to decide whether play-again is
        // offered.
        _jackpotArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(Model.TemplateId);
        Model.FirstPlayerAvatar.AddListener((string value) => _firstPlayerAvatarImage.URL = value, true);
        Model.SecondPlayerAvatar.AddListener((string value) => _secondPlayerAvatarImage.URL = value, true);
        Model.ThirdPlayerAvatar.AddListener((string value) => _thirdPlayerAvatarImage.URL = value, true);

        _firstPlayerNick.Text = Model.FirstPlayerNick;
        _secondPlayerNick.Text = Model.SecondPlayerNick;
        _thirdPlayerNick.Text = Model.ThirdPlayerNick;
        _prizeText.text = Utilities.FormatMoneyDelimiter(Model.Prize, "undefined");
        
        UpdateButton();

        JackpotArenaGrind grind = Singleton<GrindManager>.Instance.JackpotArenaGrind;

        UpdateTrophyReadyToClaimIDS();

        // A completed milestone shows the claim panel without animation and adds no delta
        // listener; otherwise the bar shows current progress, and delta changes will animate it.
        if (grind.IsCurrentMilestoneCompleted())
        {
            _trophyProgressPanel.alpha = 0f;
            _trophyReadyToClaimPanel.alpha = 1f;
        }
        else
        {
            _trophyProgressPanel.alpha = 1f;
            _trophyReadyToClaimPanel.alpha = 0f;
            // The percent is divided by 100 to fit fillAmount's 0–1 range, e.g. 40 becomes 0.4.
            _arenaFill.fillAmount = grind.GetCurrentMilestonePercent() / 100f;
            _arenaPoints.text = grind.GetCurrentMilestonePoints() + "/" + grind.GetCurrentMilestonePointsRequired();
            Singleton<GrindManager>.Instance.ArenaPointsDelta.AddListener(OnArenaPointsDeltaChanged, true);
        }

        _specialOfferWindowPanel.UpdateBuyIn(_jackpotArenaConfig.BuyinValue);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.FirstPlayerAvatar.RemoveAllListeners(this);
        Model.SecondPlayerAvatar.RemoveAllListeners(this);
        Model.ThirdPlayerAvatar.RemoveAllListeners(this);
        Singleton<GrindManager>.Instance.ArenaPointsDelta.RemoveListener(OnArenaPointsDeltaChanged);
    }

    /// <summary>
    /// Reacts to a change in arena points gained. Zero only refreshes the button and the trophy
    /// label. A non-zero value, e.g. 10 with 30 of 50 points now held, fades the progress panel in
    /// and sets the fill to (30-10)/50 = 0.4, animating it to 30/50 = 0.6 while the text counts up
    /// from +1 to +10. It then waits, finishes one of the two ways below, and resets the delta.
    /// </summary>
    private void OnArenaPointsDeltaChanged(long value)
    {
        UpdateButton();

        if (value == 0)
        {
            UpdateTrophyReadyToClaimIDS();
            return;
        }

        // Stops any fade still running on the points text and makes it opaque at once, so the
        // counter is visible.
        _arenaPoints.DOKill();
        _arenaPoints.DOFade(1f, 0f);
        JackpotArenaGrind grind = Singleton<GrindManager>.Instance.JackpotArenaGrind;
        _pointsSequence = DOTween.Sequence();
        _pointsSequence.Append(_trophyProgressPanel.DOFade(1f, TEXT_FADE_DURATION));
        // Points and the requirement are read when this callback runs, after the panel fade-in,
        // not when the sequence is built.
        _pointsSequence.AppendCallback(delegate {
            _trophyReadyToClaimPanel.alpha = 0f;
            long points = grind.GetCurrentMilestonePoints();
            long pointsReuired = grind.GetCurrentMilestonePointsRequired();
            _arenaFill.fillAmount = (float)(points - value) / pointsReuired;
            _arenaFill.DOFillAmount((float)points / pointsReuired, ANIMATION_DURATION);
        });
        // Counts linearly from 1 up to the delta; the float is truncated to int for display.
        _pointsSequence.Append(DOVirtual.Float(1f, (float)value, ANIMATION_DURATION, delegate (float points) {
            _arenaPoints.text = "+" + (int)points;
        }).SetEase(Ease.Linear));
        // Checked when the sequence is built. A completed milestone ends by hiding the progress
        // panel and fading in the ready-to-claim panel, whose trophy label is refreshed as that
        // fade starts.
        if (grind.IsCurrentMilestoneCompleted())
        {
            _pointsSequence.AppendInterval(ANIMATION_DURATION);
            _pointsSequence.Append(_arenaPoints.DOFade(0f, TEXT_FADE_DURATION));
            _pointsSequence.AppendInterval(TEXT_FADE_DURATION);
            _pointsSequence.Append(_trophyProgressPanel.DOFade(0f, TEXT_FADE_DURATION));
            _pointsSequence.Append(_trophyReadyToClaimPanel.DOFade(1f, TEXT_FADE_DURATION).OnStart(UpdateTrophyReadyToClaimIDS));
        }
        else
        {
            _pointsSequence.AppendInterval(ANIMATION_DURATION);
            // Captured now, so the text shown after the fade-out holds the totals as of this
            // change.
            long currentPoints = grind.GetCurrentMilestonePoints();
            long pointsRequired = grind.GetCurrentMilestonePointsRequired();
            // The text is replaced only after it has fully faded out; it then fades back in after
            // a short pause.
            _pointsSequence.Append(_arenaPoints.DOFade(0f, TEXT_FADE_DURATION).OnComplete(delegate {
                _arenaPoints.text = currentPoints + "/" + pointsRequired;
            }));
            _pointsSequence.AppendInterval(TEXT_FADE_DURATION);
            _pointsSequence.Append(_arenaPoints.DOFade(1f, TEXT_FADE_DURATION));
        }
        // Runs last, after every animation step above.
        _pointsSequence.AppendCallback(delegate {
            Singleton<GrindManager>.Instance.ResetArenaPointsDelta();
        });
    }

    private void UpdateTrophyReadyToClaimIDS()
    {
        // The label parameter names the next trophy, e.g. current milestone 2 gives
        // "IDS_ARENA_TROPHY_3".
        _trophyReadyToClaimLocalizableText.SetParameter(0, "IDS_ARENA_TROPHY_" + (Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentMilestone() + 1));
    }

    /// <summary>
    /// Shows the claim button when the collection is unfinished and the current milestone is
    /// completed. Otherwise it shows play-again, but only for a loaded, active arena config.
    /// </summary>
    private void UpdateButton()
    {
        if (!Singleton<GrindManager>.Instance.JackpotArenaGrind.IsCollectionCompleted() && Singleton<GrindManager>.Instance.JackpotArenaGrind.IsCurrentMilestoneCompleted())
        {
            _playAgainPanel.SetActive(false);
            _grindClaimButton.gameObject.SetActive(true);
        }
        else
        {
            _grindClaimButton.gameObject.SetActive(false);
            if (_jackpotArenaConfig != null && _jackpotArenaConfig.IsActive)
            {
                _playAgainPanel.SetActive(true);
                UpdateArenaCardPlayButton();
            }
            else
            {
                _playAgainPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the play-again cost label and icon: a ticket matching the arena type when the player
    /// holds any, otherwise gold.
    /// </summary>
    public void UpdateArenaCardPlayButton()
    {
        UpdateCost();
        bool ticketAvailable = IsTicketAvailable();
        _playAgainButton.Icon = ticketAvailable ? GetTicketSprite() : _goldSprite;
    }

    private bool IsTicketAvailable()
    {
        return JackpotArenaUtilities.GetTicketCount(_jackpotArenaConfig.ArenaType) > 0;
    }

    private void UpdateCost()
    {
        bool ticketAvailable = IsTicketAvailable();
        if (ticketAvailable)
        {
            // When a ticket can be used the cost reads one ticket; otherwise it shows the buy-in
            // amount formatted with delimiters.
            _playAgainButton.SetLeftPanelIDS("1");
        }
        else
        {
            _playAgainButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(_jackpotArenaConfig.BuyinValue, "undefined"));
        }
    }

    private void PlayAgain()
    {
        // Closes the window and the current table before starting the arena, passing whether a
        // ticket will be used and "winArena" as the source.
        OnCloseWindow();
        JackpotArenaUtilities.PlayArena(_jackpotArenaConfig.ArenaType, false, false, IsTicketAvailable(), false, "winArena", false);
    }

    private void OnCloseWindow()
    {
        CloseWindow();
        Controller.CloseTable(Model.TableGID);
    }

    private void ShowWinning()
    {
        _winGlow.GlowAnimation(-1);
    }

    private Sprite GetTicketSprite()
    {
        // Bronze and silver arenas use their own tickets; any other arena type, including unknown
        // ones, uses the golden ticket.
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

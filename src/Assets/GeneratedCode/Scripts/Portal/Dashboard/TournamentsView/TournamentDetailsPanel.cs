/*
 * Shows one tournament's details beside the list: name, ID, buy-in, player count, format, paid
 * places, an icon, a prize pool summary, and register, unregister, countdown and satellite
 * buttons. Setting TournamentDetails runs UpdateData, which uses SetDetailsVisibility to either
 * redraw at once or fade the content out, fill it with SetData and fade it back while a loader
 * shows. The panel also listens for tournament data changes, and for server time from TimerService
 * to keep the countdown current. Button clicks either send join or leave commands with an
 * analytics event, or raise OnShowSatellites and OnShowMainTournament for the owning list to
 * handle.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TournamentDetailsPanel : MonoBehaviour
{
    /// <summary>
    /// Raised with the shown tournament's ID when the satellites button is clicked; the list view
    /// subscribes to it to switch to that tournament's satellites.
    /// </summary>
    public Action<int> OnShowSatellites;
    /// <summary>
    /// Raised with the main tournament's ID, looked up from the shown satellite, when the back
    /// button is clicked.
    /// </summary>
    public Action<int> OnShowMainTournament;

    [SerializeField]
    private ListPanel _prizePool;
    [SerializeField]
    private RectTransform _prizePoolMainPanel;
    [SerializeField]
    private Button _registerButton;
    [SerializeField]
    private Button _unregisterButton;
    [SerializeField]
    private Button _timerRegisterButton;
    [SerializeField]
    private Button _showSatellitesButton;
    [SerializeField]
    private Button _backToMainTournamentButton;
    [SerializeField]
    private Text _tournamentName;
    [SerializeField]
    private Text _tournamentID;
    [SerializeField]
    private Text _buyin;
    [SerializeField]
    private Text _registeredPlayers;
    [SerializeField]
    private Text _placedPaid;
    [SerializeField]
    private Text _format;
    [SerializeField]
    private CanvasGroup _loader;
    /// <summary>
    /// Groups that are faded out while new details load and faded back in afterwards; their raycast
    /// blocking is turned off when no tournament is shown.
    /// </summary>
    [SerializeField]
    private CanvasGroup[] _elementsToHideDuringLoading;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _timer;

    /// <summary>
    /// Model currently shown; null means the panel is empty and its content is faded out.
    /// </summary>
    private TournamentsViewListItemModel _tournamentDetails = null;

    /// <summary>
    /// Assigning runs the whole refresh in UpdateData even when the same instance is assigned
    /// again, which is how callers force a redraw.
    /// </summary>
    public TournamentsViewListItemModel TournamentDetails
    {
        get
        {
            return _tournamentDetails;
        }

        set
        {
            UpdateData(value);
        }
    }

    /// <summary>
    /// Blanks every text, empties the prize list and makes the icon transparent so no stale data
    /// shows while new data is pending.
    /// </summary>
    private void ClearView()
    {
        this._tournamentName.text = string.Empty;
        this._tournamentID.text = string.Empty;
        this._buyin.text = string.Empty;
        this._registeredPlayers.text = string.Empty;
        this._format.text = string.Empty;
        this._placedPaid.text = string.Empty;
        this._prizePool.ClearItems();
        this._icon.sprite = null;
        this._icon.color = Color.clear;
    }

    /// <summary>
    /// The timer register button reuses OnRegisterClick, so both buttons send the same join
    /// command.
    /// </summary>
    private void Start()
    {
        this._registerButton.onClick.AddListener(OnRegisterClick);
        this._unregisterButton.onClick.AddListener(OnUnregisterClick);
        this._timerRegisterButton.onClick.AddListener(OnRegisterClick);
        this._showSatellitesButton.onClick.AddListener(OnShowSatellitesClick);
        this._backToMainTournamentButton.onClick.AddListener(OnShowMainTournamentClick);

        TournamentsManager.Instance.OnTournamentDataChanged += OnTournamentDataChanged;
    }

    private void OnDestroy()
    {
        this._registerButton.onClick.RemoveListener(OnRegisterClick);
        this._unregisterButton.onClick.RemoveListener(OnUnregisterClick);
        this._timerRegisterButton.onClick.RemoveListener(OnRegisterClick);
        this._showSatellitesButton.onClick.RemoveListener(OnShowSatellitesClick);
        this._backToMainTournamentButton.onClick.RemoveListener(OnShowMainTournamentClick);

        // Singletons are null-checked because they may already be gone when this object is
        // destroyed.
        if (TournamentsManager.Instance != null)
        {
            TournamentsManager.Instance.OnTournamentDataChanged -= OnTournamentDataChanged;
        }

        // UpdateData only subscribes to the timer while a model is set, so the unsubscribe is
        // skipped otherwise.
        if (TimerService.Instance != null && this._tournamentDetails != null)
        {
            TimerService.Instance.Unsubscribe(UpdateTimers);
        }
    }

    private void OnTournamentDataChanged(TournamentData tournamentData)
    {
        // Only reacts to the tournament on show; it reassigns the same instance, so UpdateData
        // sees equal values and redraws without the fade.
        if (this._tournamentDetails != null && this._tournamentDetails.TournamentID == tournamentData.TournamentID)
        {
            UpdateData(this._tournamentDetails);
        }
    }

    private void UpdateTimers(long serverTime)
    {
        if (gameObject.activeInHierarchy && this._tournamentDetails != null)
        {
            // Counts down to signup start and clamps at zero once server time has passed it, e.g.
            // SignupStart 1000 with serverTime 940 shows 60, and serverTime 1200 shows 0.
            this._timer.text = TimeUtils.ConvertTimestampToSignificantParts(
                serverTime > this._tournamentDetails.SignupStart
                ? 0
                : this._tournamentDetails.SignupStart - serverTime);
        }
    }

    private void OnShowSatellitesClick()
    {
        if (OnShowSatellites != null)
        {
            OnShowSatellites(this._tournamentDetails.TournamentID);
        }
    }

    private void OnShowMainTournamentClick()
    {
        if (OnShowMainTournament != null)
        {
            // The main tournament is looked up from the satellite's ID; if none is found, no event
            // is raised.
            var mainTournament = TournamentsManager.Instance.GetMainTournament(this._tournamentDetails.TournamentID);
            if (mainTournament != null)
            {
                OnShowMainTournament(mainTournament.TournamentID);
            }
        }
    }

    private void OnRegisterClick()
    {
        // The Registered check keeps a join from being sent for a tournament the player has
        // already joined.
        if (this._tournamentDetails != null
            && !this._tournamentDetails.Registered)
        {
            // The analytics event is sent before the join command, built from the same model.
            AnalyticsManager.Instance.Send(EFGamePreparation.Instance.CreateTournamentEvent("join", this._tournamentDetails, "button"));
            ConnectionManager.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_TOURNAMENT_JOIN, this._tournamentDetails.TournamentID);
        }
    }

    private void OnUnregisterClick()
    {
        if (this._tournamentDetails != null
            && this._tournamentDetails.Registered)
        {
            AnalyticsManager.Instance.Send(EFGamePreparation.Instance.CreateTournamentEvent("leave", this._tournamentDetails, "button"));
            ConnectionManager.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_TOURNAMENT_LEAVE, this._tournamentDetails.TournamentID);
        }
    }

    private void UpdateData(TournamentsViewListItemModel tournamentDetails)
    {
        // The previous model is kept to decide whether the new one is close enough to skip the
        // loading fade.
        var oldDetails = this._tournamentDetails;
        this._tournamentDetails = tournamentDetails;

        if (this._tournamentDetails != null)
        {
            if (this._tournamentDetails.DetailsReceived)
            {
                // Counts as equal when it is the same instance, the same tournament ID or the same
                // template ID; the view is then filled at once instead of cross-faded.
                bool equalValues = oldDetails != null && (tournamentDetails == oldDetails
                    || tournamentDetails.TournamentID == oldDetails.TournamentID
                    || tournamentDetails.TemplateID == oldDetails.TemplateID);
                SetDetailsVisibility(true, equalValues);
            }
            else
            {
                // Details not yet received: the view is cleared and the loader plays until the
                // list view reassigns the model after its data changes.
                SetDetailsVisibility(false, false);
            }
        }
        else
        {
            SetDetailsVisibility(false, false);
        }

        // Unsubscribing first keeps the handler from being registered twice across model changes;
        // it is added back only when a model is set.
        TimerService.Instance.Unsubscribe(UpdateTimers);
        if (this._tournamentDetails != null)
        {
            TimerService.Instance.Subscribe(UpdateTimers, true);
        }
    }

    /// <summary>
    /// Runs directly or after the fade-out delay; it clears first and stops there if the model has
    /// become null in the meantime.
    /// </summary>
    private void SetData()
    {
        ClearView();

        if (this._tournamentDetails == null)
        {
            return;
        }

        SetButtons();
        SetTexts();
        SetPrizes();

        this._icon.sprite = GetTournamentIcon(_tournamentDetails);
        this._icon.color = (this._icon.sprite != null ? Color.white : Color.clear);
    }

    private void SetTexts()
    {
        this._tournamentName.text = this._tournamentDetails.Name;

        this._tournamentID.text = "ID: " + this._tournamentDetails.TournamentID;
        this._buyin.text = this._tournamentDetails.FormatBuyIn();
        this._registeredPlayers.text = this._tournamentDetails.PlayersSigned + "/" + this._tournamentDetails.PlayersMax;
        // Placeholder that SetPrizes replaces with the last paid place when a prize list exists.
        this._placedPaid.text = "-";
        this._format.text = this._tournamentDetails.Format;
    }

    private void SetButtons()
    {
        // Register shows only when joining is allowed and the player is not registered; unregister
        // shows only when leaving is allowed and the player is registered.
        bool registerButtonVisible = this._tournamentDetails.CanJoin && !this._tournamentDetails.Registered;
        bool unregisterButtonVisible = this._tournamentDetails.CanLeave && this._tournamentDetails.Registered;
        this._registerButton.gameObject.SetActive(registerButtonVisible);
        this._unregisterButton.gameObject.SetActive(unregisterButtonVisible);
        // With neither button shown, the countdown button appears only while signup start is still
        // ahead, e.g. SignupStart 1000 and now 940 leaves 60.
        if (!registerButtonVisible && !unregisterButtonVisible)
        {
            var time = this._tournamentDetails.SignupStart - TimeUtils.GetTimestampNow();
            if (time > 0)
            {
                this._timerRegisterButton.gameObject.SetActive(true);
            }
            else
            {
                this._timerRegisterButton.gameObject.SetActive(false);
            }
        }
        else
        {
            this._timerRegisterButton.gameObject.SetActive(false);
        }

        // A satellite offers the way back to its main tournament; a main tournament offers its
        // satellites only when it has at least one.
        if (this._tournamentDetails.IsSatellite())
        {
            this._backToMainTournamentButton.gameObject.SetActive(true);
            this._showSatellitesButton.gameObject.SetActive(false);
        }
        else
        {
            this._backToMainTournamentButton.gameObject.SetActive(false);
            this._showSatellitesButton.gameObject.SetActive(GetTournamentSatelliteCount() > 0);
        }
    }

    private void SetPrizes()
    {
        if (this._tournamentDetails.PrizesList != null)
        {
            this._prizePoolMainPanel.gameObject.SetActive(true);
            // Paid places are taken from the MaxPlace of the last payout line, so the lines are
            // expected in place order.
            this._placedPaid.text = this._tournamentDetails.PrizesList != null && this._tournamentDetails.PrizesList.Length > 0
                       ? this._tournamentDetails.PrizesList.Last().MaxPlace.ToString()
                       : "-";

            // Keeps only payout lines with at least one prize type that Utilities.IsCorrectPrize
            // accepts.
            var tournamentPayoutLines = new System.Collections.Generic.List<TournamentPayoutLine>();
            for (int i = 0; i < this._tournamentDetails.PrizesList.Length; i++)
            {
                var payoutLine = this._tournamentDetails.PrizesList[i];

                foreach (TournamentPrizeType prizeType in payoutLine.PrizeType)
                {
                    if (Utilities.IsCorrectPrize(prizeType))
                    {
                        tournamentPayoutLines.Add(payoutLine);
                        break;
                    }
                }
            }

            // Totals are kept per prize type across all kept lines, so the pool shows one row per
            // type.
            var prizes = new System.Collections.Generic.Dictionary<TournamentPrizeType, long>();
            foreach (var payoutLine in tournamentPayoutLines)
            {
                for (int i = 0; i < payoutLine.PrizeType.Length; i++)
                {
                    var prizeType = payoutLine.PrizeType[i];
                    
                    if (Utilities.IsCorrectPrize(prizeType))
                    {
                        var value = payoutLine.PrizeValue[i];
                        // A line pays its value to every place in its range, so the value is
                        // multiplied by the place count, while buy-in prizes count places only;
                        // e.g. places 4 to 6 with value 100 add 300, or add 3 for ETP_BUYIN.
                        var prizeValue = (1 + payoutLine.MaxPlace - payoutLine.MinPlace) * (prizeType == TournamentPrizeType.ETP_BUYIN ? 1 : value);
                        if (!prizes.ContainsKey(prizeType))
                        {
                            prizes.Add(prizeType, prizeValue);
                        }
                        else
                        {
                            prizes[prizeType] += prizeValue;
                        }
                    }
                }
            }

            foreach (var prize in prizes)
            {
                // One pooled item is requested per prize type; ClearView has already emptied the
                // list before this runs.
                this._prizePool.RequestItem().GetComponent<PrizeItem>().SetPrize(prize.Key, prize.Value);
            }
        }
        else
        {
            this._prizePoolMainPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With visible false the view is cleared first; with equalValues true the animation is skipped
    /// and the view is filled immediately.
    /// </summary>
    private void SetDetailsVisibility(bool visible, bool equalValues)
    {
        if (!visible)
        {
            ClearView();
        }

        float duration = 0.125f;
        float loaderDuration = 0.25f;

        if (this._tournamentDetails != null)
        {
            if (equalValues)
            {
                SetData();
            }
            else
            {
                foreach (var element in this._elementsToHideDuringLoading)
                {
                    CanvasGroup group = element;
                    // Killing running tweens stops an earlier fade from overriding this one when
                    // the selection changes quickly.
                    group.DOKill();
                    group.DOFade(0, duration).OnComplete(() =>
                    {
                        // When details are still pending, content fades back only after a 0.5 s
                        // delay so the loader's fade in and out can play; the group is made
                        // clickable again.
                        group.DOFade(1, duration).SetDelay((this._tournamentDetails.DetailsReceived) ? 0 : 2 * loaderDuration);
                        group.blocksRaycasts = true;
                    });
                }

                // Fills the view after the 0.125 s fade-out, so new data never appears on content
                // that is still visible.
                DOVirtual.DelayedCall(duration, SetData);

                this._loader.DOKill();
                if (this._tournamentDetails.DetailsReceived)
                {
                    this._loader.alpha = 0;
                }
                else
                {
                    // The loader starts after the fade-out, fades in over 0.25 s and then fades
                    // back out.
                    this._loader.DOFade(1, loaderDuration).SetDelay(duration).OnComplete(() =>
                    {
                        this._loader.DOFade(0, loaderDuration);
                    });
                }
            }
        }
        else
        {
            // No model: content fades out and stops catching clicks, and the loader is hidden.
            foreach (var element in this._elementsToHideDuringLoading)
            {
                element.DOKill();
                element.DOFade(0, loaderDuration);
                element.blocksRaycasts = false;
            }

            this._loader.DOKill();
            this._loader.DOFade(0, loaderDuration);
        }
    }

    /// <summary>
    /// Only main tournaments have satellites; any other kind, or no model, gives 0.
    /// </summary>
    private int GetTournamentSatelliteCount()
    {
        if (this._tournamentDetails == null)
        {
            return 0;
        }

        return (this._tournamentDetails.IsTournament())
            ? TournamentsManager.Instance.GetSatellitesForTournament(this._tournamentDetails.TournamentID).Count
            : 0;
    }

    private Sprite GetTournamentIcon(TournamentsViewListItemModel itemModel)
    {
        var tournamentIcons = TournamentUtilities.GetTournamentIcons();

        // Special tournaments use the icon for their SpecialType, promoted or normal. An
        // out-of-range type falls back to the first normal icon, or to null when there is none,
        // which SetData turns into a transparent icon.
        if (itemModel.IsSpecial && itemModel.SpecialType < tournamentIcons.Count())
        {
            return itemModel.IsPromoted ? tournamentIcons.PromotedTournamentIcons[itemModel.SpecialType] : tournamentIcons.NormalIcons[itemModel.SpecialType];
        }

        if (tournamentIcons.NormalIcons.Length > 0)
        {
            return tournamentIcons.NormalIcons[0];
        }

        return null;
    }
}

/*
 * Renders one mission card. The "locked" and "waiting" groups show a tinted card with a padlock,
 * while other groups show progress, a description and the prize. Tapping an active card claims it
 * when Counter has reached Target, and otherwise flips it between the progress bar and the abort
 * button. A deadline subscribes the card to TimerService, and when the deadline passes the card
 * asks the controller for the next mission. MissionView calls ModelUpdate after copying fresh
 * data; a changed mission plays a flip and redraws mid-flip.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionCardView : View<MissionModel, MissionController<MissionModel>> {
    [SerializeField]
    protected Color _inactiveColor;
    [SerializeField]
    protected Image _padlock;
    [SerializeField]
    private GameObject _vipPanel;
    [SerializeField]
    private Text _vipPoints;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private GameObject _separateLine;
    [SerializeField]
    private PrizeItem _prizeItem;
    [SerializeField]
    private ProgressBar _progressBar;
    [SerializeField]
    private Button _abortButton;
    [SerializeField]
    private Button _claimButton;
    [SerializeField]
    private LocalizableText _nextMissionTimer;
    [SerializeField]
    private GameObject _nextMissionPanel;

    [SerializeField]
    private Image _cardImage;
    [SerializeField]
    private Image _prizeImage;
    [SerializeField]
    private Sprite _gamechips;
    [SerializeField]
    private Sprite _gold;
    [SerializeField]
    private Button _cardButton;

    private const float ROTATE_ITEM_DURATION = 0.1f;

    /// <summary>
    /// Set by UpdateCard: false for locked or waiting missions, which ignore taps and hide progress
    /// and prize.
    /// </summary>
    private bool _activeMisison;
    /// <summary>
    /// When true, the card shows the abort button instead of the progress bar.
    /// </summary>
    private bool _onAbortMode = false;

    protected override void Bind()
    {
        base.Bind();
        _abortButton.onClick.AddListener(Controller.AbortMission);
        _claimButton.onClick.AddListener(Controller.ClaimMission);
        _cardButton.onClick.AddListener(ChangeCardMode);
        UpdateCard();
        SetNextMissionTimer();
    }

    protected override void Unbind()
    {
        base.Unbind();
        _abortButton.onClick.RemoveAllListeners();
        _claimButton.onClick.RemoveAllListeners();
        if (TimerService.Instance != null)
        {
            TimerService.Instance.Unsubscribe(UpdateTimers);
        }
    }

    /// <summary>
    /// Scales X to 0.1 in 0.1 s and back again through a two-loop yoyo. OnStepComplete therefore
    /// fires when the card is narrowest and again when it is back to full width.
    /// </summary>
    private Tween RotateCard()
    {
        return transform.DOScaleX(ROTATE_ITEM_DURATION, ROTATE_ITEM_DURATION).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InSine);
    }

    private void UpdateCard()
    {
        _activeMisison = Model.Group != MissionModel.LOCKED_MISSION_GROUP && Model.Group != MissionModel.WAITING_MISSION_GROUP;

        _padlock.gameObject.SetActive(!_activeMisison);
        // The claim button appears only for an active mission whose counter has reached its
        // target.
        _claimButton.gameObject.SetActive(Model.Counter >= Model.Target && _activeMisison);

        // Progress is Counter / Target, for example 3 of 10 gives a fill of 0.3 and the label
        // "3/10".
        _progressBar.FillProgress((float)Model.Counter / (float)Model.Target);
        _progressBar.SetPercent(Model.Counter.ToString() + "/" + Model.Target.ToString());
        _progressBar.gameObject.SetActive(_activeMisison && !_onAbortMode);

        _description.text = Model.Description;
        _description.gameObject.SetActive(_activeMisison);
        _separateLine.SetActive(_activeMisison);

        _nextMissionPanel.SetActive(Model.DeadlineTimestamp > 0);

        // A non-abortable mission still shows the abort button in abort mode, but the button
        // cannot be pressed.
        _abortButton.interactable = Model.Abortable;
        _abortButton.gameObject.SetActive(_onAbortMode);

        _cardImage.color = _activeMisison ? Color.white : _inactiveColor;

        SetPrize(_activeMisison);
    }

    /// <summary>
    /// The VIP panel needs positive points and the prize item a positive value. The "gift_points"
    /// type gets the gold sprite and any other type the chips sprite.
    /// </summary>
    private void SetPrize(bool prizeActive)
    {
        _vipPoints.text = Model.VipPoints.ToString();
        _vipPanel.SetActive(Model.VipPoints > 0 && prizeActive);

        _prizeItem.SetPrize(Model.PrizeType, Model.PrizeValue);
        _prizeItem.gameObject.SetActive(prizeActive && Model.PrizeValue > 0);

        _prizeImage.sprite = Model.PrizeType == "gift_points" ? _gold : _gamechips;
        _prizeImage.gameObject.SetActive(prizeActive);
    }

    private void SetNextMissionTimer()
    {
        if (TimerService.Instance != null && Model.DeadlineTimestamp > 0)
        {
            TimerService.Instance.Subscribe(UpdateTimers, false);
        }
    }

    /// <summary>
    /// True means the mission's ID or group changed. Abort mode is cleared, the card is redrawn
    /// during the flip, and the deadline timer is re-subscribed after the flip.
    /// </summary>
    public void ModelUpdate(bool newCardState)
    {
        if (newCardState)
        {
            _onAbortMode = false;
            RotateCard().OnStepComplete(UpdateCard).OnComplete(SetNextMissionTimer);
        }
        else
        {
            UpdateCard();
        }
    }

    /// <summary>
    /// Shows the time left until the deadline. At or past the deadline it requests new mission info
    /// once, then unsubscribes so the request is not repeated each tick.
    /// </summary>
    private void UpdateTimers(long serverTime)
    {
        if (serverTime < Model.DeadlineTimestamp)
        {
            _nextMissionTimer.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Model.DeadlineTimestamp - serverTime));
        }
        else
        {
            Controller.GetNextMission();
            TimerService.Instance.Unsubscribe(UpdateTimers);
        }
    }

    /// <summary>
    /// Completes any running tween on the card first, so repeated taps don't stack flips.
    /// </summary>
    private void ChangeCardMode()
    {
        if (!_activeMisison)
        {
            return;
        }

        transform.DOKill(true);

        if (Model.Counter >= Model.Target)
        {
            Controller.ClaimMission();
        }
        else
        {
            _onAbortMode = !_onAbortMode;
            RotateCard().OnStepComplete(UpdateCardMode);
        }
    }

    private void UpdateCardMode()
    {
        _progressBar.gameObject.SetActive(!_onAbortMode);
        _abortButton.gameObject.SetActive(_onAbortMode);
    }
}

/*
 * Draws one arena button from its model: open or closed, prize pool, ticket count and a free-entry
 * countdown. Bind hooks the button and subscribes UpdateTimers to the TimerService so the
 * countdown keeps refreshing; Unbind undoes both. When a countdown ends, the view asks its owner
 * to refresh bonus data through OnRequestBonusRefresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayArenaButtonView : View<PlayArenaButtonModel, EmptyController<PlayArenaButtonModel>>
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private LocalizableText _title;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Text _prizePool;

    [SerializeField]
    private GameObject _ticketsGroup;

    [SerializeField]
    private Text _ticketsCount;

    [SerializeField]
    private GameObject _freeEntryGroup;

    [SerializeField]
    private LocalizableText _freeEntryCountdown;

    [SerializeField]
    private GameObject _closedGroup;

    public Action OnClick;

    public Action OnRequestBonusRefresh;

    private bool _waitingForFreeEntry;

    public void SetTitle(string ids)
    {
        _title.IDS = ids;
    }

    public void SetBackground(Sprite sprite, Color prizeColor)
    {
        if (sprite != null)
            _background.sprite = sprite;
        _prizePool.color = prizeColor;
    }

    public void UpdateLayout()
    {
        if (Model == null)
            return;
        long serverTime = TimeUtils.GetCurrentServerTime();
        // Open means not a placeholder, at or past OpenTimestamp, and either no close time (0) or
        // before it. For example, open 100 and close 200 at server time 150 gives open, and at 200
        // gives closed.
        bool open = !Model.Placeholder && serverTime >= Model.OpenTimestamp && (Model.CloseTimestamp == 0 || serverTime < Model.CloseTimestamp);
        _button.interactable = open;
        _closedGroup.SetActive(!open);
        // A zero prize pool shows blank text.
        _prizePool.text = Model.MaxPrizePool > 0 ? Utilities.FormatMoneyDelimiter(Model.MaxPrizePool) : string.Empty;
        _ticketsGroup.SetActive(Model.TicketsCount > 0);
        _ticketsCount.text = Model.TicketsCount.ToString();
        UpdateTimers(serverTime);
    }

    protected override void Bind()
    {
        base.Bind();
        _button.onClick.AddListener(Click);
        UpdateLayout();
        Singleton<TimerService>.Instance.Subscribe(UpdateTimers, false);
    }

    protected override void Unbind()
    {
        base.Unbind();
        _button.onClick.RemoveListener(Click);
        // Checked for null, unlike in Bind, so unbinding still runs without a service instance.
        if (Singleton<TimerService>.Instance != null)
            Singleton<TimerService>.Instance.Unsubscribe(UpdateTimers);
    }

    private void Click()
    {
        if (OnClick != null) OnClick();
    }

    private void UpdateTimers(long serverTime)
    {
        bool waiting = !Model.Placeholder && Model.CanHaveFreeEntry && serverTime < Model.FreeEntryTimestamp;
        _freeEntryGroup.SetActive(waiting);
        if (waiting)
        {
            // The countdown shows FreeEntryTimestamp minus the current server time.
            _freeEntryCountdown.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Model.FreeEntryTimestamp - serverTime));
        }
        else if (_waitingForFreeEntry)
        {
            if (OnRequestBonusRefresh != null) OnRequestBonusRefresh();
        }
        // Keeping the last waiting state makes OnRequestBonusRefresh fire once, on the tick where
        // waiting turns false, and not on later ticks.
        _waitingForFreeEntry = waiting;
    }
}

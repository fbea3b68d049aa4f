/*
 * Shop tile for the progressive daily bonus. It shows the next day number and that day's prize,
 * enables Claim while the bonus is ready, and otherwise shows a countdown. The countdown is
 * refreshed on each tick from TimerService, using the model's ready timestamp minus the server
 * time. Claim only sends the claim command; the tile returns to its normal state when the model's
 * BonusReady and DaysClaimed values change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressiveBonusShopTile : View<ProgressiveBonusModel, EmptyController<ProgressiveBonusModel>>
{
    [SerializeField]
    private Button _claimButton;

    [SerializeField]
    private LocalizableText _dayText;

    [SerializeField]
    private Text _prizeValue;

    [SerializeField]
    private GameObject _countdownGroup;

    [SerializeField]
    private LocalizableText _countdown;

    protected override void Bind()
    {
        base.Bind();
        _claimButton.onClick.AddListener(Claim);
        Model.DaysClaimed.AddListener(OnDaysClaimedChanged, true);
        Model.BonusReady.AddListener(OnBonusReadyChanged, true);
        Singleton<TimerService>.Instance.Subscribe(UpdateTimer, true);
    }

    protected override void Unbind()
    {
        base.Unbind();
        _claimButton.onClick.RemoveListener(Claim);
        Model.DaysClaimed.RemoveAllListeners(this);
        Model.BonusReady.RemoveAllListeners(this);
        // The tile unsubscribes only while the TimerService instance still exists.
        if (Singleton<TimerService>.Instance != null)
            Singleton<TimerService>.Instance.Unsubscribe(UpdateTimer);
    }

    private void OnDaysClaimedChanged(int days)
    {
        // The label shows the day about to be claimed. For example, 2 days claimed shows day 3.
        _dayText.SetParameter(0, (days + 1).ToString());
        // The index is clamped to the week's prizes, so days past the end keep showing the last
        // prize. With 7 prizes and 9 days, index 6 is used. With no prizes the label is blank.
        int index = Model.WeekPrizes.Count > 0 ? Mathf.Clamp(days, 0, Model.WeekPrizes.Count - 1) : -1;
        _prizeValue.text = index >= 0 ? Utilities.FormatMoneyDelimiter(Model.WeekPrizes[index].Value) : string.Empty;
    }

    private void OnBonusReadyChanged(bool ready)
    {
        _claimButton.interactable = ready;
        _countdownGroup.SetActive(!ready);
    }

    private void UpdateTimer(long serverTime)
    {
        if (!Model.BonusReady.Value)
            _countdown.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(System.Math.Max(0L, Model.BonusReadyTimestamp.Value - serverTime)));
    }

    private void Claim()
    {
        if (!Model.BonusReady.Value)
            return;
        // The button is disabled at once to block double claims. It is enabled again only when
        // BonusReady changes.
        _claimButton.interactable = false;
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_PROGRESSIVE_DAILY_BONUS_CLAIM, 0);
    }
}

/*
 * Renders one arena round as a clickable card: prize list, buy-in price and icon, ticket count,
 * free-entry countdown and registration state, all read from its ChooseArenaButtonModel. Bind
 * attaches the OnClick assigned from outside, draws everything through UpdateLayout and subscribes
 * UpdateTimers to the TimerService so the countdown ticks with server time. Unbind reverses both.
 * The parent view calls the separate Update methods directly when only part of the model changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChooseArenaButtonView : View<ChooseArenaButtonModel, EmptyController<ChooseArenaButtonModel>>
{
    [SerializeField]
    private IconTextList _prizes;

    [SerializeField]
    private GameObject _buyinIconTicket;

    [SerializeField]
    private GameObject _buyinIconGamechips;

    [SerializeField]
    private GameObject _buyinIconGold;

    [SerializeField]
    private GameObject _buyinValueFreeEntry;

    [SerializeField]
    private Text _buyinValue;

    [SerializeField]
    private GameObject _ticketsGroup;

    [SerializeField]
    private Text _ticketsValue;

    [SerializeField]
    private GameObject _freeEntryGroup;

    [SerializeField]
    private LocalizableText _freeEntryCountdown;

    [SerializeField]
    private GameObject _registeredGroup;

    [SerializeField]
    private Text _signedPlayers;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Button _button;

    public UnityAction OnClick;

    public void UpdateLayout()
    {
        _ticketsGroup.SetActive(Model.CanUseTickets);
        UpdatePrizes();
        UpdateBuyin();
        UpdateRegistered();
    }

    public void SetBackground(Sprite sprite)
    {
        _background.sprite = sprite;
    }

    /// <summary>
    /// When Prizes is null the previous elements stay on screen. Entries worth zero or less are
    /// left out, so a round whose only prize is 0 shows an empty list.
    /// </summary>
    public void UpdatePrizes()
    {
        if (Model.Prizes != null)
        {
            List<IconTextList.Element> list = new List<IconTextList.Element>();
            foreach (ChooseArenaButtonModel.Prize prize in Model.Prizes)
            {
                if (prize.Value > 0)
                {
                    list.Add(new IconTextList.Element
                    {
                        Type = prize.Type,
                        Value = Utilities.FormatMoneyDelimiter(prize.Value, "undefined")
                    });
                }
            }
            _prizes.SetElements(list);
        }
    }

    public void UpdateBuyin()
    {
        _ticketsValue.text = Utilities.FormatMoneyDelimiter(Model.TicketsCount, "undefined");
        long currentServerTime = TimeUtils.GetCurrentServerTime();
        // The countdown shows while server time is at or before FreeEntryTimestamp. The freeEntry
        // flag below uses the strict opposite, so when both model flags allow it, exactly one of
        // countdown and free-entry marker applies.
        if (Model.CanHaveFreeEntry && Model.CanUseTickets && currentServerTime <= Model.FreeEntryTimestamp)
        {
            _freeEntryGroup.SetActive(value: true);
            _freeEntryCountdown.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Model.FreeEntryTimestamp - currentServerTime));
        }
        else
        {
            _freeEntryGroup.SetActive(value: false);
        }
        bool freeEntry = Model.CanHaveFreeEntry && Model.CanUseTickets && currentServerTime > Model.FreeEntryTimestamp;
        bool hasTickets = Model.TicketsCount > 0;
        // With any tickets the price reads 1 instead of BuyinValue, paired with the ticket icon
        // below. For example, TicketsCount 3 with BuyinValue 500 shows 1.
        _buyinValue.text = Utilities.FormatMoneyDelimiter(hasTickets ? 1L : Model.BuyinValue, "undefined");
        _buyinValue.gameObject.SetActive(!freeEntry);
        // The gamechips icon depends only on BuyinType. For "gift_points" the gold and ticket
        // icons exclude each other, and both hide on free entry.
        _buyinIconGamechips.gameObject.SetActive(Model.BuyinType == "gc");
        _buyinIconGold.SetActive(Model.BuyinType == "gift_points" && !hasTickets && !freeEntry);
        _buyinIconTicket.SetActive(Model.BuyinType == "gift_points" && hasTickets && !freeEntry);
        _buyinValueFreeEntry.SetActive(freeEntry);
    }

    public void UpdateRegistered()
    {
        // A registered round can't be clicked again, and its signed count reads like "3/6".
        _button.interactable = !Model.Registered;
        _registeredGroup.SetActive(Model.Registered);
        if (Model.Registered)
        {
            _signedPlayers.text = Model.PlayersSigned + "/" + Model.PlayersMax;
        }
    }

    protected override void Bind()
    {
        // OnClick must be set before Bind, because a later assignment never reaches the button.
        // Unbind removes whatever OnClick holds at that moment.
        if (OnClick != null)
        {
            _button.onClick.AddListener(OnClick);
        }
        UpdateLayout();
        Singleton<TimerService>.Instance.Subscribe(UpdateTimers, false);
    }

    protected override void Unbind()
    {
        if (OnClick != null)
        {
            _button.onClick.RemoveListener(OnClick);
        }
        if (Singleton<TimerService>.Instance != null)
        {
            Singleton<TimerService>.Instance.Unsubscribe(UpdateTimers);
        }
    }

    private void UpdateTimers(long serverTime)
    {
        // The strict comparison makes the countdown read zero at the exact timestamp and after it,
        // rather than going negative.
        if (Model.CanHaveFreeEntry && serverTime < Model.FreeEntryTimestamp)
        {
            _freeEntryCountdown.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Model.FreeEntryTimestamp - serverTime));
        }
        else
        {
            _freeEntryCountdown.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(0L));
        }
    }
}

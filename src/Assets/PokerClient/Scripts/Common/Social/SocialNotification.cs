/*
 * Shows a social notification whose localized description takes three parameters: slot 0 is caller
 * text, slot 1 a bold coloured countdown and slot 2 a bold coloured header or player nick. Callers
 * fill it through SetText or SetPlayerId. OnTimerChanged or UpdateTimer refreshes the countdown.
 * Activating it closes it and runs the dashboard or table callback, depending on the current
 * window context.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SocialNotification : BaseNotification
{
    public System.Action DashboardAction;
    public System.Action TableAction;
    public System.Action CloseAction;

    [SerializeField]
    private SpriteFromUrlDownloader _avatar;

    [SerializeField]
    private Image _systemIcon;

    [SerializeField]
    private LocalizableText _descriptionText;

    #region METHODS
    public void OnTimerChanged(uint timeLeft)
    {
        _descriptionText.SetParameter(1, "<b><color=#D3F8FFFF>(" + TimeUtils.ConvertTimestampToSignificantParts(timeLeft) + ")</color></b>");
    }

    public void SetText(string headerIds, string descriptionIds, string descriptionParameter)
    {
        _descriptionText.IDS = descriptionIds;
        _descriptionText.SetParameter(0, descriptionParameter);

        // The parameters are still set when descriptionIds is empty; only the text object is
        // hidden.
        _descriptionText.gameObject.SetActive(!string.IsNullOrEmpty(descriptionIds));

        _descriptionText.SetParameter(2, "<b><color=#D3F8FFFF>" + headerIds + "</color></b>");
    }

    public void SetPlayerId(int playerId)
    {
        _systemIcon.gameObject.SetActive(false);
        _avatar.gameObject.SetActive(true);

        // The nick arrives asynchronously and overwrites slot 2, replacing any header that SetText
        // wrote earlier.
        Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(playerId, (info) => {
            _avatar.URL = info.AvatarURL;
            _descriptionText.SetParameter(2, "<b><color=#D3F8FFFF>" + info.Nick + "</color></b>");
        });
    }

    public override void CloseNotification()
    {
        base.CloseNotification();
        if (CloseAction != null)
        {
            CloseAction();
        }
    }

    public override void Action()
    {
        base.Action();
        // The manager closes the notification before the callback runs; any context other than the
        // dashboard counts as the table.
        NotificationsManager.Instance.CloseNotification(this);

        if (WindowsManager.Instance.GetCurrentContextID() == "CONTEXT_DASHBOARD")
        {
            if (DashboardAction != null)
            {
                DashboardAction();
            }
        }
        else
        {
            if (TableAction != null)
            {
                TableAction();
            }
        }
    }
    protected override void UpdateTimer(long serverTime)
    {
        // Example: with a life timestamp of 1000 and a server time of 940, the countdown shows 60.
        // At zero or below, the notification closes and CloseAction runs if set.
        long difference = _lifeTimestamp - serverTime;
        if (difference > 0)
        {
            _descriptionText.SetParameter(1, "<b><color=#D3F8FFFF>(" + TimeUtils.ConvertTimestampToSignificantParts(difference) + ")</color></b>");
        }
        else
        {
            CloseNotification();
        }
    }




    #endregion
}

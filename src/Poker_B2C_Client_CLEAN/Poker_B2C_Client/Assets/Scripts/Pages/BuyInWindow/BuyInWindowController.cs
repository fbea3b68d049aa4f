/// <summary>
/// Stores the auto top-up and auto rebuy client settings, sending an analytics setting-change event
/// for each write. It keeps the two options exclusive: enabling one while the other is reported
/// active calls the other setter with its own flag false. That nested call sends its own event and
/// then stops, because it passes false. SendBuyInMessage asks the given table's connection for the
/// requested chip amount.
/// </summary>
public class BuyInWindowController<TModel> : Controller<TModel> where TModel : Model
{
  public void SetAutoTopUp(bool autoTopUpActive, bool autoRebuyActive)
  {
    ClientSettingsService.Instance.AutoTopUp.Value = autoTopUpActive;
    AnalyticsManager.Instance.Send(EFSettings.Instance.CreateSettingChangeEvent(key: "auto_top_up",
      enabled: autoTopUpActive));

    if (autoTopUpActive && autoRebuyActive)
    {
      SetAutoRebuy(autoTopUpActive: autoTopUpActive, autoRebuyActive: false);
    }
  }

  public void SetAutoRebuy(bool autoTopUpActive, bool autoRebuyActive)
  {
    ClientSettingsService.Instance.AutoRebuy.Value = autoRebuyActive;
    AnalyticsManager.Instance.Send(EFSettings.Instance.CreateSettingChangeEvent(key: "auto_rebuy",
      enabled: autoRebuyActive));

    if (autoTopUpActive && autoRebuyActive)
    {
      SetAutoTopUp(autoTopUpActive: false, autoRebuyActive: autoRebuyActive);
    }
  }

  public void SendBuyInMessage(long gamechips, string tableGID)
  {
    ConnectionManager.Instance.GetTableConnection(tableGID: tableGID).SendBuyInMessage(new TicketBuyin
    {
      MoneyRequested = gamechips
    });
  }
}

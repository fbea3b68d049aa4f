/*
 * Handles the tournament rebuy window's requests: opening the gamechips shop, and sending a rebuy
 * or add-on command to the table followed by an analytics event. The model carries the table id,
 * tournament data and stack sizes that the controller reads.
 */
using UnityEngine;

public class RebuyWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void BuyGameChipsClicked()
    {
        Singleton<ViewsManager>.Instance.ShowGamechipsShop("rebuy_window");
    }

    public void SendRebuyRequest(RebuyWindowModel model, UserCommandType request, string source)
    {
        TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(model.TableGID);
        // Without a connection for the table, neither the command nor the analytics event is sent.
        if (tableConnection != null)
        {
            tableConnection.SendUserCommandMessage(request, 0);
            SendAnalyticEvent(model, request, source);
        }
    }

    private void SendAnalyticEvent(RebuyWindowModel model, UserCommandType request, string source)
    {
        // Both add-on commands count as "addon" and report StackAddon; every other command counts
        // as "rebuy" and reports StackRebuy.
        string type = request == UserCommandType.EUCMD_TOURNAMENT_ADDON || request == UserCommandType.EUCMD_TOURNAMENT_REBUY_PLUS_ADDON ? "addon" : "rebuy";
        var amount = type == "rebuy" ? model.StackRebuy : model.StackAddon;
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateRebuyAddonEvent(model.TournamentID, 
            type, model.Rebuy, amount, source));
    }
}

public class RebuyWindowModel : Model
{
    public ObservableField<long> OurMoney = new ObservableField<long>(0);
    public string TableGID;
    public int TournamentID;
    public long Rebuy;
    public int StackRebuy;
    public int StackAddon;
    public BitArray32 TableActionButtons;
    public BlindsLevelType BlindsType;
    public long BreakTimeLeft;
}

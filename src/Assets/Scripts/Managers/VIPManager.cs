/*
 * Requests the VIP program config and the player's status over the lobby connection with
 * "vip_program_request" JSON messages, stores the replies and notifies subscribers.
 * UpdateVIPStatus is the reply path: it marks VIP data as ready on the bankroll event data and,
 * after a level increase, asks for fresh jackpot arena and progressive daily bonus info. ClaimVIP
 * sends a claim and reports analytics from the stored status.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

public class VIPManager : Singleton<VIPManager>
{
    public System.Action<VIPProgramInfo> OnVIPStatusUpdate;
    public List<VIPProgramConfig> Configs;
    public VIPProgramInfo VipStatus;

    /// <summary>
    /// True once the level reaches the last config index, for example level 9 or more with 10
    /// configs; false until both config and status have arrived.
    /// </summary>
    public bool IsCompleted() => VipStatus != null && Configs != null && VipStatus.CurrentLevel >= Configs.Count - 1;

    public void InitVIP()
    {
        GetVIPConfig();
        GetVIPInfo();
    }

    public void UpdateVIPStatus(VIPProgramInfo status)
    {
        // Only a strict level increase between two known statuses triggers the extra requests; the
        // first status received does not.
        if (VipStatus != null && status != null && VipStatus.CurrentLevel < status.CurrentLevel)
        {
            SendRequests();
        }

        VipStatus = status;
        Singleton<EFGamePreparation>.Instance.BankrollEventData.VipReady = true;
        if (OnVIPStatusUpdate != null) OnVIPStatusUpdate(status);
    }

    public void ClaimVIP()
    {
        VIPProgramRequest("claim");

        // The event reports the next level and sums the prize values of types "gc" and
        // "gift_points" separately.
        var analyticsEvent = Singleton<EFBonus>.Instance.
            CreateVIPClaimEvent(VipStatus.CurrentLevel + 1,
            VipStatus.Prizes.FindAll(x => x.Type == "gc").Sum(x => x.Value),
            VipStatus.Prizes.FindAll(x => x.Type == "gift_points").Sum(x => x.Value));

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    private void SendRequests()
    {
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendJackpotArenaInfoGetUserCommand();
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendProgressiveDailyBonusInfoGetUserCommand();
    }

    private void GetVIPConfig()
    {
        VIPProgramRequest("config");
    }

    private void GetVIPInfo()
    {
        VIPProgramRequest("info");
    }

    private void VIPProgramRequest(string action)
    {
        var data = JsonConvert.SerializeObject(new
        {
            action = action
        });

        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("vip_program_request", data);
    }
}

/*
 * When activated, the main dashboard view forces the jackpot arena model active, sends a
 * lobby-screen analytics event and switches sound to the dashboard context.
 */
using System;
using UnityEngine;

public class MainDashboardView : DashboardView
{
    public override DashboardViewType Type
    {
        get { return DashboardViewType.DASHBOARD; }
    }

    public override void Activate()
    {
        base.Activate();

        Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.ForceValue = true;

        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateMainLobbyScreenEvent());
        Singleton<SoundManager>.Instance.SwitchContext("CONTEXT_DASHBOARD");
    }
}

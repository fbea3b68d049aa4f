/*
 * Announces a maintenance window and schedules a shutdown call for when it starts. The handler
 * reads two Unix timestamps, shows a dashboard info dialog with the local start and end times,
 * then starts a coroutine that waits until the start and calls the external game/maintenance
 * interface.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class GameMaintenanceTimesMessageHandler : VirtualLobbyMessageHandler
{
    public GameMaintenanceTimesMessageHandler(VirtualLobbyConnection virtualLobbyConnection) : base(virtualLobbyConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
	    // A leading boolean is read and discarded so the reader reaches the two timestamps.
	    reader.ReadBoolean();
	    long begin = reader.ReadInt64();
	    long end = reader.ReadInt64();

	    // If either timestamp is zero or negative, no dialog is shown and nothing is scheduled.
	    if (begin <= 0 || end <= 0)
	        return;

	    DateTime dateBegin = TimeUtils.ConvertTimestampToLocalDateTime(begin);
	    DateTime dateEnd = TimeUtils.ConvertTimestampToLocalDateTime(end);

            string text = LocalizationManager.GetText("IDS_GAME_MAINTENANCE");

	    // Only hours and minutes are shown, for example "02:00 - 04:30".
	    string dates = dateBegin.ToString("HH:mm") + " - " + dateEnd.ToString("HH:mm");

            IWindow messageDialog = Singleton<WindowViewFactory>.Instance.CreateMessageDialogWindow(text + "\n" + dates, DialogType.DLG_INFO, false, "CONTEXT_DASHBOARD");
            Singleton<WindowsManager>.Instance.ShowWindow(messageDialog);

	    // The delay is measured from the local time now to the local begin time, and whole seconds
	    // are kept when it is cast.
	    TimeSpan span = dateBegin - DateTime.Now;

            Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(RunShutdown((ulong)span.TotalSeconds));
	}

	IEnumerator RunShutdown(ulong timeout)
	{
	    yield return new WaitForSeconds(timeout);
            Utilities.ExecuteGarvoTiaInterface("game", "maintenance", string.Empty);
	}
}

/*
 * A notification with a localized description. A tap runs the dashboard or the table callback,
 * depending on whether the dashboard context is current, and then asks the shared manager to close
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoNotification : BaseNotification
{
	[SerializeField] private LocalizableText _descriptionText;

	public override void Action()
	{
		base.Action ();
		if (WindowsManager.Instance.GetCurrentContextID() == "CONTEXT_DASHBOARD")
		{
			if (DashboardAction != null)
			{
				DashboardAction();
				NotificationsManager.Instance.CloseNotification (this);
			}
		}
		else
		{
			if (TableAction != null)
			{
				TableAction();
				NotificationsManager.Instance.CloseNotification (this);
			}
		}
	}

    public void SetText(string descriptionIds)
    {
		_descriptionText.IDS = descriptionIds;
    }

	public Action TableAction;
	public Action DashboardAction;
}

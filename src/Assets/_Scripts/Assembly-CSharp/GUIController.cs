/*
 * Switches the dashboard between main menu, tables and shop by telling the view, window and sound
 * managers which view and context are current. It also toggles full screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIController : Singleton<GUIController>
{
	public MiniTableList MiniTableList;

	private readonly List<GameObject> _panels = new List<GameObject>();

	/// <summary>
	/// Activates the given panel and deactivates every other panel in _panels; a panel not in the
	/// list is left as is. Table selection is turned off first, and ShowTablesView turns it back
	/// on.
	/// </summary>
	public void DisableAllExcept(GameObject panel)
	{
		MiniTableList.DisableTablesSelection();
		foreach (GameObject panel2 in _panels)
		{
			panel2.SetActive(panel2 == panel);
		}
	}

	public void ShowMainMenu()
	{
		Singleton<DashboardViewsManager>.Instance.SwitchToView(DashboardViewType.DASHBOARD);
		Singleton<WindowsManager>.Instance.SwitchContext("CONTEXT_DASHBOARD");
		Singleton<SoundManager>.Instance.SwitchContext("CONTEXT_DASHBOARD");
	}

	/// <summary>
	/// Unlike the other two views, no window or sound context is switched here.
	/// </summary>
	public void ShowTablesView()
	{
		Singleton<DashboardViewsManager>.Instance.SwitchToView(DashboardViewType.GAME);
		MiniTableList.EnableTablesSelection();
	}

	public void ShowShopView()
	{
		Singleton<DashboardViewsManager>.Instance.SwitchToView(DashboardViewType.SHOP);
		Singleton<WindowsManager>.Instance.SwitchContext("CONTEXT_SHOP");
	}

	public void ToggleFullscreen()
	{
		SetFullscreen(!Screen.fullScreen);
	}

	public void SetFullscreen(bool active)
	{
		Screen.fullScreen = active;
	}
}

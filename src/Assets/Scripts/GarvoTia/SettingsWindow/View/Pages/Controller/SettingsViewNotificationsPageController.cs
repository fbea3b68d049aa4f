/// <summary>
/// Turns the four notification toggles into stored settings: each handler writes the toggle's new
/// bool to the matching local notification setting in ClientSettingsService, with no other checks
/// or side effects.
/// </summary>
public class SettingsViewNotificationsPageController<TModel> : Controller<TModel> where TModel : Model
{
	public void OnBonusClick(bool active)
	{
		Singleton<ClientSettingsService>.Instance.LocalNotificationBonus.Value = active;
	}

	public void OnJackpotArenaClick(bool active)
	{
		Singleton<ClientSettingsService>.Instance.LocalNotificationJackpotArena.Value = active;
	}

	public void OnMissionClick(bool active)
	{
		Singleton<ClientSettingsService>.Instance.LocalNotificationMission.Value = active;
	}

	public void OnTournamentClick(bool active)
	{
		Singleton<ClientSettingsService>.Instance.LocalNotificationTournament.Value = active;
	}
}

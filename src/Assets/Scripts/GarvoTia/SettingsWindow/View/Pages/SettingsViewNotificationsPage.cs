/*
 * Fills the notification settings page by cloning one SettingButton from the shared prefab under
 * each of the six anchors. The first four are toggles. Each starts in the state stored in
 * ClientSettingsService and sends its clicks to the matching controller handler, which writes the
 * value back. The last two are placeholders with no action.
 */
using System;

public class SettingsViewNotificationsPage : SettingViewPageBase<Model, SettingsViewNotificationsPageController<Model>>
{
	protected override void InitializeContent()
	{
		SettingButton settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor1);
		// A stored false maps to OFF and a stored true maps to ON, so each toggle opens showing
		// the current setting.
		settingButton.Initialize(true, new Action<bool>(base.Controller.OnBonusClick), (!Singleton<ClientSettingsService>.Instance.LocalNotificationBonus.Value) ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_NOTIFICATIONS_BONUS");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor2);
		settingButton.Initialize(true, new Action<bool>(base.Controller.OnJackpotArenaClick), (!Singleton<ClientSettingsService>.Instance.LocalNotificationJackpotArena.Value) ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_NOTIFICATIONS_JACKPOT_ARENA");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor3);
		settingButton.Initialize(true, new Action<bool>(base.Controller.OnMissionClick), (!Singleton<ClientSettingsService>.Instance.LocalNotificationMission.Value) ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_NOTIFICATIONS_MISSION");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor4);
		settingButton.Initialize(true, new Action<bool>(base.Controller.OnTournamentClick), (!Singleton<ClientSettingsService>.Instance.LocalNotificationTournament.Value) ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_NOTIFICATIONS_TOURNAMENT");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor5);
		// Anchors five and six get a button with no handler in the DISABLED state.
		settingButton.Initialize(false, null, SettingButtonState.DISABLED, string.Empty);
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor6);
		settingButton.Initialize(false, null, SettingButtonState.DISABLED, string.Empty);
	}
}

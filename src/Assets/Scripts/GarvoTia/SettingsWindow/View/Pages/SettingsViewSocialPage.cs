/*
 * Fills the social settings page with six buttons cloned from the shared prefab, one per anchor.
 * Each starts ON, gets false as its first argument, and is wired to a
 * SettingsViewSocialPageController handler: rate, Facebook, YouTube, forum, contact, and a final
 * account button.
 */
using System;

public class SettingsViewSocialPage : SettingViewPageBase<Model, SettingsViewSocialPageController<Model>>
{
	protected override void InitializeContent()
	{
		SettingButton settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor1);
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnRateUsClick), SettingButtonState.ON, "IDS_MOBILE_SETTINGS_SOCIAL_RATE_US");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor2);
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnJoinUsFBClick), SettingButtonState.ON, "IDS_MOBILE_SETTINGS_SOCIAL_JOIN_FB");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor3);
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnYouTubeClick), SettingButtonState.ON, "IDS_MOBILE_SETTINGS_SOCIAL_YOUTUBE");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor4);
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnForumClick), SettingButtonState.ON, "IDS_MOBILE_SETTINGS_SOCIAL_FORUM");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor5);
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnSupportClick), SettingButtonState.ON, "IDS_MOBILE_SETTINGS_SOCIAL_CONTACT");
		settingButton = UnityEngine.Object.Instantiate<SettingButton>(this._settingButtonPrefab, this._anchor6);
		// The last button's label depends on the stored last login type. A Guest sees the
		// connect-account text and any other login type sees log out, but both route to
		// OnLogoutClick.
		string text = (Singleton<LocalClientSettingsService>.Instance.LastLoginType != LoginType.Guest) ? "IDS_MOBILE_SETTINGS_SOCIAL_LOGOUT" : "IDS_MOBILE_SETTINGS_CONNECT_ACCOUNT";
		settingButton.Initialize(false, new Action<bool>(base.Controller.OnLogoutClick), SettingButtonState.ON, text);
	}
}

/// <summary>
/// Fills the main settings page with sound, music, four-colour deck and auto-switch buttons, plus
/// two blank disabled slots. Each button starts from the stored client setting. The controller
/// writes each click into ClientSettingsService and sends a setting-change analytics event carrying
/// whether the setting is now enabled.
/// </summary>
public class SettingsViewMainPage : SettingViewPageBase<Model, SettingsViewMainPageController<Model>>
{
   protected override void InitializeContent()
   {
      SettingButton button = Instantiate(_settingButtonPrefab, _anchor1);
      // Sound and music are stored as mute flags, so these buttons start ON when the setting is
      // not muted.
      button.Initialize(true, Controller.OnSoundClick, Singleton<ClientSettingsService>.Instance.MuteSound.Value ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_MAIN_SOUND");

      button = Instantiate(_settingButtonPrefab, _anchor2);
      button.Initialize(true, Controller.OnMusicClick, Singleton<ClientSettingsService>.Instance.MuteMusic.Value ? SettingButtonState.OFF : SettingButtonState.ON, "IDS_MOBILE_SETTINGS_MAIN_MUSIC");

      button = Instantiate(_settingButtonPrefab, _anchor3);
      button.Initialize(true, Controller.On4ColorDeckClick, Singleton<ClientSettingsService>.Instance.Deck4Color.Value ? SettingButtonState.ON : SettingButtonState.OFF, "IDS_MOBILE_SETTINGS_MAIN_4_COLOR_DECK");

      button = Instantiate(_settingButtonPrefab, _anchor4);
      button.Initialize(true, Controller.OnAutoSwitchClick, Singleton<ClientSettingsService>.Instance.AutoSwitch.Value ? SettingButtonState.ON : SettingButtonState.OFF, "IDS_MOBILE_SETTINGS_MAIN_AUTOSWITCH");

      button = Instantiate(_settingButtonPrefab, _anchor5);
      // Anchors 5 and 6 get disabled placeholders with no callback and an empty label.
      button.Initialize(false, null, SettingButtonState.DISABLED, string.Empty);

      button = Instantiate(_settingButtonPrefab, _anchor6);
      button.Initialize(false, null, SettingButtonState.DISABLED, string.Empty);
   }
}

public class SettingsViewMainPageController<TModel> : Controller<TModel> where TModel: Model
{
   public void OnSoundClick(bool active)
   {
      // Stores the inverse as the mute flag; the event reports sound as enabled by negating it
      // again, which equals active.
      Singleton<ClientSettingsService>.Instance.MuteSound.Value = !active;
      Singleton<AnalyticsManager>.Instance.Send(Singleton<EFSettings>.Instance.CreateSettingChangeEvent("sound", !Singleton<ClientSettingsService>.Instance.MuteSound.Value));
   }

   public void OnMusicClick(bool active)
   {
      Singleton<ClientSettingsService>.Instance.MuteMusic.Value = !active;
      Singleton<AnalyticsManager>.Instance.Send(Singleton<EFSettings>.Instance.CreateSettingChangeEvent("music", !Singleton<ClientSettingsService>.Instance.MuteMusic.Value));
   }

   public void On4ColorDeckClick(bool active)
   {
      // Stored as given; the event reads the value back from the service.
      Singleton<ClientSettingsService>.Instance.Deck4Color.Value = active;
      Singleton<AnalyticsManager>.Instance.Send(Singleton<EFSettings>.Instance.CreateSettingChangeEvent("4_color_deck", Singleton<ClientSettingsService>.Instance.Deck4Color.Value));
   }

   public void OnAutoSwitchClick(bool active)
   {
      Singleton<ClientSettingsService>.Instance.AutoSwitch.Value = active;
      Singleton<AnalyticsManager>.Instance.Send(Singleton<EFSettings>.Instance.CreateSettingChangeEvent("auto_switch", Singleton<ClientSettingsService>.Instance.AutoSwitch.Value));
   }
}

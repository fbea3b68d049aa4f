/*
 * Builds the in-game settings page: buttons for leaving the table, rebuying, leaving after the
 * next hand and toggling HSM, each routed to the page controller. Bind shows the table's record
 * through the buttons' labels, suspended states and on/off states. Separately, a contextual offer
 * shows a buy-in amount for the current table while the tables view is shown, and zero otherwise.
 * The offer is refreshed on view changes and on current-table changes.
 */
using UnityEngine;

public class SettingsViewGamePage : SettingViewPageBase<SettingsViewGamePageModel, SettingsViewGamePageController>
{
   [SerializeField] ContextualOffer _contextualOffer = null;

   SettingButton LeaveNextHandButton;
   SettingButton RebuyButton;
   SettingButton HSMButton;

   protected override void InitializeContent()
   {
      // The leave-table button is not updated later, so it is not kept in a field; anchor 3 gets
      // no button here.
      SettingButton button = Instantiate(_settingButtonPrefab, _anchor1);
      button.Initialize(false, Controller.LeaveTable, SettingButtonState.ON, "IDS_MOBILE_SETTINGS_GAME_LEAVE_TABLE");

      RebuyButton = Instantiate(_settingButtonPrefab, _anchor2);
      RebuyButton.Initialize(false, Controller.Rebuy, SettingButtonState.ON, "IDS_MOBILE_SETTINGS_GAME_REBUY");

      LeaveNextHandButton = Instantiate(_settingButtonPrefab, _anchor4);
      LeaveNextHandButton.Initialize(true, Controller.StandUpNextHand, SettingButtonState.ON, "IDS_MOBILE_SETTINGS_GAME_STAND_UP_NEXT_HAND");

      HSMButton = Instantiate(_settingButtonPrefab, _anchor5);
      // Starts from the global HSM setting, not from per-table data.
      HSMButton.Initialize(true, Controller.UpdateHSMStatus, (Singleton<ClientSettingsService>.Instance.HSMActive.Value ? SettingButtonState.ON : SettingButtonState.OFF), "IDS_MOBILE_SETTINGS_GAME_HSM");
   }

   protected override void Bind()
   {
      // The label follows the table's leave action type: sit out for SIT_OUT_NEXT_HAND, stand up
      // for any other value.
      if (Model.Data.ActionType == LeaveTableActionType.SIT_OUT_NEXT_HAND)
      {
         LeaveNextHandButton.UpdateTranslation("IDS_MOBILE_SETTINGS_GAME_SIT_OUT_NEXT_HAND");
      }
      else
      {
         LeaveNextHandButton.UpdateTranslation("IDS_MOBILE_SETTINGS_GAME_STAND_UP_NEXT_HAND");
      }
      // A suspended button gets no state update; otherwise it shows ON only if leaving is possible
      // and the player has toggled it on.
      if (Model.Data.LeaveTableNextHandSuspended)
      {
         LeaveNextHandButton.SetButtonSuspended(true);
      }
      else
      {
         LeaveNextHandButton.SetState(Model.Data.CanLeaveTableNextHand && Model.Data.LeaveTableNextHandToggledOn ? SettingButtonState.ON : SettingButtonState.OFF);
      }

      RebuyButton.SetButtonSuspended(!Model.Data.RebuyAvailable);

      if (!Model.Data.HSMAvailable)
      {
         HSMButton.SetButtonSuspended(true);
      }
      else
      {
         HSMButton.SetState(Singleton<ClientSettingsService>.Instance.HSMActive.Value ? SettingButtonState.ON : SettingButtonState.OFF);
      }
   }

   protected override void Awake()
   {
      base.Awake();
      Singleton<ViewsManager>.Instance.OnViewChanged += OnViewChanged;
      Singleton<TableManager>.Instance.OnCurrentTableGIDChanged += OnCurrentTableGidChanged;
   }

   protected override void OnDestroy()
   {
      // The singletons may already be gone during teardown, so each one is checked before
      // unsubscribing.
      if (Singleton<ViewsManager>.Instance)
      {
         Singleton<ViewsManager>.Instance.OnViewChanged -= OnViewChanged;
      }
      if (Singleton<TableManager>.Instance != null)
      {
         Singleton<TableManager>.Instance.OnCurrentTableGIDChanged -= OnCurrentTableGidChanged;
      }
      base.OnDestroy();
   }

   void OnViewChanged(ViewsManager.ViewType viewType)
   {
      if (viewType == ViewsManager.ViewType.TABLES)
      {
         UpdateView();
      }
      else
      {
         _contextualOffer.UpdateBuyIn(0);
      }
   }

   void OnCurrentTableGidChanged(string gid)
   {
      UpdateView();
   }

   void UpdateView()
   {
      // Uses the table manager's current table, not the page model's TableGID.
      GameTableLogic logic = Singleton<TableManager>.Instance.GetGameTableLogic(Singleton<TableManager>.Instance.CurrentTableGID);
      if (logic != null)
      {
         // The offer amount is the minimum buy-in plus the money on the table; for example, a
         // minimum of 100 with 40 on the table gives 140.
         _contextualOffer.UpdateBuyIn(logic.BuyInWindowModel.MinValue.Value + logic.BuyInWindowModel.MoneyOnTable.Value);
      }
      else
      {
         _contextualOffer.UpdateBuyIn(0);
      }
   }
}

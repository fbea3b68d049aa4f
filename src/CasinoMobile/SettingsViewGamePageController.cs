/// <summary>
/// Carries out the game settings page's button actions for the table in the page model's TableGID:
/// leaving the table, toggling stand-up or sit-out for the next hand, switching HSM, and rebuying.
/// Leaving always navigates back a view; rebuying does so only when a table connection exists. The
/// HSM and next-hand actions stay on the page. SettingsView builds the small model below, which
/// pairs the GID with that table's settings record.
/// </summary>
public class SettingsViewGamePageController : Controller<SettingsViewGamePageModel>
{
   public void LeaveTable(bool active)
   {
      string gid = Model.TableGID;
      GameTableLogic tableModel = Singleton<TableManager>.Instance.GetGameTableLogic(gid);
      if (tableModel != null)
      {
         HeroTournamentState heroTournamentState = Singleton<TournamentsManager>.Instance.GetHeroTournamentState(tableModel.TournamentID);
         bool isHeroOnTable = tableModel.IsHeroOnTable();
         // Shows a confirmation window only when the hero is seated and has no FINISHED tournament
         // status, or has no tournament state at all; otherwise it disconnects from the table
         // directly.
         if (isHeroOnTable && (heroTournamentState == null || heroTournamentState.Status != TournamentPlayerStatus.FINISHED))
         {
            Singleton<WindowsManager>.Instance.ShowWindow(
               Singleton<WindowViewFactory>.Instance.CreateCloseTableWindow(gid), gid);
         }
         else
         {
            Singleton<ConnectionManager>.Instance.DisconnectFromTable(gid);
         }
      }
      // Runs in every case, including when no table logic exists for the GID.
      Singleton<ViewsManager>.Instance.GoBack();
   }

   public void StandUpNextHand(bool active)
   {
      TablePlayerActionType actionType;
      if (Model.Data.ActionType == LeaveTableActionType.SIT_OUT_NEXT_HAND)
      {
         actionType = TablePlayerActionType.SIT_OUT_NEXT_HAND;
      }
      else
      {
         actionType = TablePlayerActionType.STAND_UP_NEXT_HAND;
      }

      Singleton<ConnectionManager>.Instance.GetTableConnection(Model.TableGID).SendButtonClickedMessage(TablePlayerActionSourceType.GAME, actionType, active ? 1 : 0);
      // Flips the stored flag instead of copying active; Bind reads this flag to decide whether
      // the button shows ON.
      Model.Data.LeaveTableNextHandToggledOn = !Model.Data.LeaveTableNextHandToggledOn;
      Singleton<EFGameStop>.Instance.UpdateSourceData(Singleton<TableManager>.Instance.TableIDFromTableGID(Model.TableGID), actionType, active);
   }

   public void UpdateHSMStatus(bool active)
   {
      // The global setting is stored first, so it is kept even when the table has no connection.
      Singleton<ClientSettingsService>.Instance.HSMActive.Value = active;
      TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(Model.TableGID);
      if (tableConnection != null)
      {
         tableConnection.SetHandStrengthMeter(active);
      }
   }

   public void Rebuy(bool active)
   {
      TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(Model.TableGID);
      if (tableConnection != null)
      {
         // Sends ADD_MONEY with a value of 0 and leaves the page; without a connection, nothing
         // happens.
         Singleton<ConnectionManager>.Instance.GetTableConnection(Model.TableGID).SendButtonClickedMessage(TablePlayerActionSourceType.GAME, TablePlayerActionType.ADD_MONEY, 0);
         Singleton<ViewsManager>.Instance.GoBack();
      }
   }
}

public class SettingsViewGamePageModel : Model
{
   public string TableGID;
   public TableSettingsData Data;
}

/*
 * Holds the settings screen's selected page and a per-table settings record keyed by table GID.
 * Each Update method fetches the table's record through GetTable, changes fields, and stores the
 * record back under the same key.
 */
using System;
using System.Collections.Generic;

public class SettingsModel : Model
{
   public const int GAME_SETTINGS_INDEX = 3;

   public string CurrentTableGID;
   public Dictionary<string, TableSettingsData> TableSettingsData = new Dictionary<string, TableSettingsData>();
   public int SelectedPage;
   public Action<int, bool> OnPageSelect;

   public void SelectPage(int selection, bool animate)
   {
      // Fires only on a real change with a listener attached, and SelectedPage is assigned
      // afterwards. Example: on page 1, SelectPage(1, true) fires nothing, while SelectPage(3,
      // true) calls OnPageSelect(3, true) before storing 3.
      if (selection != SelectedPage && OnPageSelect != null)
      {
         OnPageSelect(selection, animate);
      }

      SelectedPage = selection;
   }

   public void UpdateLeaveTableData(string tableGID, bool canLeaveTableNextHand, bool leaveTableNextHandSuspended, LeaveTableActionType actionType)
   {
      TableSettingsData tableData = GetTable(tableGID);
      tableData.CanLeaveTableNextHand = canLeaveTableNextHand;
      tableData.LeaveTableNextHandSuspended = leaveTableNextHandSuspended;
      tableData.ActionType = actionType;
      // Stores the record back under its key, which keeps the change even if TableSettingsData is
      // a value type.
      TableSettingsData[tableGID] = tableData;
   }

   public void UpdateRebuyAvailable(string tableGID, bool rebuyAvailable)
   {
      TableSettingsData tableData = GetTable(tableGID);
      tableData.RebuyAvailable = rebuyAvailable;
      TableSettingsData[tableGID] = tableData;
   }

   public void UpdateHSMAvailable(string tableGID, bool HSMAvailable)
   {
      TableSettingsData tableData = GetTable(tableGID);
      tableData.HSMAvailable = HSMAvailable;
      TableSettingsData[tableGID] = tableData;
   }

   public TableSettingsData GetTable(string tableGID)
   {
      TableSettingsData tableData;

      // A missing GID adds a default record, so callers always get an entry; a null GID makes the
      // dictionary throw.
      if (!TableSettingsData.TryGetValue(tableGID, out tableData))
      {
         tableData = new TableSettingsData();
         tableData.LeaveTableNextHandToggledOn = false;
         TableSettingsData.Add(tableGID, tableData);
      }

      return tableData;
   }
}

/*
 * Selects exactly the views whose table GID matches CurrentTableGID and re-evaluates them whenever
 * that GID changes or selection is enabled again. Disabling unselects every view but keeps the
 * GID, so enabling restores the same selection. On Awake the list registers itself with the GUI
 * controller.
 */
using UnityEngine;

public class MiniTableList : UIList<MiniGameTableModel, MiniGameTableView, MiniGameTableController<MiniGameTableModel>> {
    private string _currentTableGID;
    public string CurrentTableGID
    {
        get {
            return _currentTableGID;
        }
        set {
            _currentTableGID = value;
            UpdateTableSelection();
        }
    }

    public void DisableTablesSelection()
    {
        foreach(MiniGameTableView view in _views)
        {
            view.Selected = false;//all unselected
        }
    }

    public void EnableTablesSelection()
    {
        UpdateTableSelection();
    }

    private void UpdateTableSelection()
    {
        foreach(MiniGameTableView view in _views)
        {
            view.Selected = view.Model.TableGID == _currentTableGID;//update selected state
        }
    }

    private void Awake()
    {
        Singleton<GUIController>.Instance.MiniTableList = this;//set reference to this, because its components are in LowerThemeButtonsPanel
    }
}

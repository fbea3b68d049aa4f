/// <summary>
/// Shows only the table view whose model TableGID equals the current ID. Setting CurrentTableGID
/// rechecks every existing view, and each newly added view is checked as it arrives.
/// </summary>
public class TablesViewList : UIList<GameTableModel, GameTableView, EmptyController<GameTableModel>>
{
    private string _currentTableGID;

    public string CurrentTableGID
    {
        set
        {
            _currentTableGID = value;
            foreach (GameTableView view in _views)
            {
                UpdateVisibility(view);
            }
        }
    }

    protected override void OnItemAdded(GameTableView view)
    {
        UpdateVisibility(view);
    }

    private void UpdateVisibility(GameTableView view)
    {
        view.gameObject.SetActive(view.Model.TableGID.Value == _currentTableGID);
    }
}

using System.Collections.Generic;

/// <summary>
/// Holds game table models of currently open tables
/// </summary>
public class TablesModel : Model
{
    public ObservableField<string> CurrentTableGID = new ObservableField<string>();
    /// <summary>
    /// Tables move here from TablesWaitingToOpen once their full data arrives.
    /// </summary>
    public ObservableList<GameTableModel> Tables = new ObservableList<GameTableModel>();
    // Holds open game tables waiting for all server messages to arrive
    public List<GameTableModel> TablesWaitingToOpen = new List<GameTableModel>();
}

/*
 * Observable state for the multitabling preview: the current table's GID and the open mini tables.
 */
using UnityEngine;

public class MultitablingPreviewModel : Model
{
	public ObservableField<string> CurrentTableGID = new ObservableField<string>();
	public ObservableList<MiniGameTableModel> MiniTables = new ObservableList<MiniGameTableModel>();

}

/*
 * Holds an observable list of buddies and the selected player's ID.
 */
using UnityEngine;

public class PlayerContentListModel : Model
{
	public ObservableList<Buddy> BuddiesList;
	public int SelectedPlayerID;
}

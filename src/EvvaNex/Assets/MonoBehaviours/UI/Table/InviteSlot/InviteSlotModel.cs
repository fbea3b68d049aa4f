/*
 * Holds the invite slot state: the empty-seat bitmask, invitable friend IDs, the selected index,
 * already invited IDs and the table GID. The slot is visible while any invitable friend remains.
 */
using System.Collections.Generic;
public class InviteSlotModel : Model
{
    public ObservableField<int> EmptySlotsMask = new ObservableField<int>();
    public ObservableList<int> FilteredOnlineFriends = new ObservableList<int>();
	public ObservableField<int> SelectedFriend = new ObservableField<int>();
	public List<int> InvitedFriends = new List<int>();
    public string TableGID = string.Empty;
	public bool SlotVisible { get { return FilteredOnlineFriends.Count > 0; } }
}

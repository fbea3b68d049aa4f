/*
 * Keeps the invite slot model's list of invitable friend IDs in step with the buddies list. Init
 * stores the model, subscribes to the list's add, remove and update events, and seeds the list
 * with online buddies who have no game at this table. The handlers add or drop IDs as buddies
 * change. UpdateInviteSlot removes seated players and recomputes the empty-seat bitmask. Init must
 * run before UpdateInviteSlot or any event, because all of them read the model stored there.
 */
using System.Collections.Generic;

public class InviteSlotLogic
{
	private GameTableSlotContainerModel _gameTableSlotContainerModel;

	public void Init(GameTableSlotContainerModel model, string tableGID)
	{
		// Unsubscribing first keeps one subscription per event when Init is called again, and
		// removing a handler that was never added has no effect.
		RemoveListeners();

		_gameTableSlotContainerModel = model;

		// The table GID is set before subscribing, so any handler that fires compares buddy games
		// against this table.
		_gameTableSlotContainerModel.InviteSlotModel.TableGID = tableGID;

		Singleton<BuddiesManager>.Instance.BuddiesList.ItemAdded += OnlineFriendAdded;
		Singleton<BuddiesManager>.Instance.BuddiesList.ItemRemoved += OnlineFriendRemoved;
		Singleton<BuddiesManager>.Instance.BuddiesList.ItemUpdated += OnlineFriendGameUpdated;


		foreach (Buddy buddy in Singleton<BuddiesManager>.Instance.BuddiesList)
		{
            // A buddy is skipped when any of their games carries this table's GID, or when they
            // are offline.
            if (buddy.Games.Find(x => x.TableGid == tableGID) != null || buddy.Online == false)
            {
                continue;
            }

			_gameTableSlotContainerModel.InviteSlotModel.TableGID = tableGID;
            _gameTableSlotContainerModel.InviteSlotModel.FilteredOnlineFriends.Add(buddy.ID);
		}

	}

	public void RemoveListeners()
	{
		Singleton<BuddiesManager>.Instance.BuddiesList.ItemAdded -= OnlineFriendAdded;
		Singleton<BuddiesManager>.Instance.BuddiesList.ItemRemoved -= OnlineFriendRemoved;
		Singleton<BuddiesManager>.Instance.BuddiesList.ItemUpdated -= OnlineFriendGameUpdated;
		
	}

	public void UpdateInviteSlot(int tableID, string tableGID)
	{
		// Bit i stands for slot i. For example, if slots 0 and 2 qualify, the mask is 1 | 4 = 5.
		int emptySlotsMask = 0;

		List<GameTablePlayerSlotModel> playersInSlots = _gameTableSlotContainerModel.PlayerSlotModels;

		for (int i = 0; i < playersInSlots.Count; i++)
		{
            // A CLEAN slot counts as empty only when its state before cleaning was EMPTY.
            if (playersInSlots[i].SlotState.Value == SlotState.EMPTY || (playersInSlots[i].SlotState.Value == SlotState.CLEAN && playersInSlots[i].SlotStateBeforeClean == SlotState.EMPTY))
			{
				emptySlotsMask |= 1 << i;
			}

            // This runs for every slot, empty or not, so whatever PlayerID each slot holds is
            // dropped from the invitable list.
            _gameTableSlotContainerModel.InviteSlotModel.FilteredOnlineFriends.Remove(playersInSlots[i].PlayerID);
		}

		// The mask is published once, after the loop, so listeners see one final value.
		_gameTableSlotContainerModel.InviteSlotModel.EmptySlotsMask.Value = emptySlotsMask;
	}

	private void OnlineFriendAdded(Buddy buddy)
	{
		InviteSlotModel inviteSlotModel = _gameTableSlotContainerModel.InviteSlotModel;

        BuddyGame buddyGame = buddy.Games.Find(x => x.TableGid == inviteSlotModel.TableGID);

        // A buddy who joined this table or went offline loses their place in the invitable list.
        if (buddyGame != null || !buddy.Online)
        {
            inviteSlotModel.FilteredOnlineFriends.Remove(buddy.ID);
            if (inviteSlotModel.FilteredOnlineFriends.Count > 0)
            {
                // The modulo keeps the selected index inside the shrunk list, so 3 with 3 friends
                // left becomes 0. When the list is empty, the index is left unchanged, which
                // avoids a division by zero.
                inviteSlotModel.SelectedFriend.Value = inviteSlotModel.SelectedFriend.Value % inviteSlotModel.FilteredOnlineFriends.Count;
            }
        }
        else if (buddy.Online && !inviteSlotModel.FilteredOnlineFriends.Contains(buddy.ID) && !inviteSlotModel.InvitedFriends.Contains(buddy.ID))
        {
            inviteSlotModel.FilteredOnlineFriends.Add(buddy.ID);
        }
	}

	private void OnlineFriendRemoved(Buddy buddy)
	{
		InviteSlotModel inviteSlotModel = _gameTableSlotContainerModel.InviteSlotModel;

		inviteSlotModel.FilteredOnlineFriends.Remove(buddy.ID);

		if (inviteSlotModel.FilteredOnlineFriends.Count > 0)
		{
            // The modulo wraps the selection the same way as in OnlineFriendAdded, for example 2
            // with 2 friends left becomes 0.
            inviteSlotModel.SelectedFriend.Value = inviteSlotModel.SelectedFriend.Value % inviteSlotModel.FilteredOnlineFriends.Count;
		}
	}

	/// <summary>
	/// An update reruns the add logic, so a changed buddy can either be dropped or become eligible.
	/// The index is unused.
	/// </summary>
	private void OnlineFriendGameUpdated(int index, Buddy buddy)
	{
		OnlineFriendAdded(buddy);
	}
}

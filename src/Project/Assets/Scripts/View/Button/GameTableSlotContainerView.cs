using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates all players slots, includes invite friends slot and handles changing hero prefab depending the local player is on table or not.
/// 
/// Player slots are created with the right parent based on a defined slots count on start.
/// Hero slot is created with _heroSlotPrefab instead of _playerSlotPrefab
/// Invite button is shown only if the local player is on table and the invite slot is visible.
/// Invite button is added to an empty slot available in the table, if there is no empty slot it doesn't appear.
/// The invite button is updated when the slots, the empty slots or the online friends change.
/// If tournament no invite button is rendered.
/// </summary>
/// 
public class GameTableSlotContainerView : View<GameTableSlotContainerModel, EmptyController<GameTableSlotContainerModel>>
{
    /// <summary>
    /// Slots
    /// </summary>
    [SerializeField]
    protected GameTablePlayerSlotView _playerSlotPrefab;
    /// <summary>
    /// Slot prefab used for the hero when the local player is on table.
    /// </summary>
    [SerializeField]
    protected GameTablePlayerSlotView _heroSlotPrefab;

    /// <summary>
    /// Prefab of InviteSlotView
    /// </summary>
    [SerializeField]
    protected InviteSlotView _inviteSlotPrefab;

    /// <summary>
    /// Parent of the transformSets
    /// </summary>
    [SerializeField]
    protected RectTransform _slotTransformsParent;
    /// <summary>
    /// Based on the amount of players the table is set up to handle
    /// a collection of RectTransform is selected to place the players.
    /// </summary>
    [SerializeField]
    protected TransformSet _2SlotTransformSetPrefab = null;
    /// <summary>
    /// Based on the amount of players the table is set up to handle
    /// a collection of RectTransform is selected to place the players.
    /// </summary>
    [SerializeField]
    protected TransformSet _6SlotTransformSetPrefab = null;
    /// <summary>
    /// Based on the amount of players the table is set up to handle
    /// a collection of RectTransform is selected to place the players.
    /// </summary>
    [SerializeField]
    protected TransformSet _10SlotTransformSetPrefab = null;

    /// <summary>
    /// TransformSet in use
    /// </summary>
    protected TransformSet _currentTransformSet;
    /// <summary>
    /// Invite slot instance
    /// </summary>
    protected InviteSlotView _inviteSlot;

    /// <summary>
    /// Indexed by view seat, and index 0 is the hero position. The list only grows; entries beyond
    /// SlotCount are kept with a null model.
    /// </summary>
    protected List<GameTablePlayerSlotView> _playerSlots = new List<GameTablePlayerSlotView>();

    protected override void Bind()
    {
        base.Bind();

        // Slots must exist before the listeners are added, because OnSlotsChange and
        // UpdateHeroSlot index into _playerSlots.
        CreateSlots();
        OnSlotsChange();
        Model.SlotCount.AddListener(v => OnSlotsChange(), true);
        Model.IsHeroOnTable.AddListener(v => UpdateHeroSlot(), true);

		Model.InviteSlotModel.EmptySlotsMask.AddListener(v => UpdateInviteSlot(), true);
		Model.InviteSlotModel.FilteredOnlineFriends.ItemAdded +=  FriendsAddedRemoved;
		Model.InviteSlotModel.FilteredOnlineFriends.ItemRemoved +=  FriendsAddedRemoved;
		// ItemUpdated passes two arguments, hence the separate handler.
		Model.InviteSlotModel.FilteredOnlineFriends.ItemUpdated += FriendsChanged;
	}

    protected override void Unbind()
    {
        base.Unbind();

        // Each subscription made in Bind is undone here so a rebound view does not receive events
        // twice.
        Model.SlotCount.RemoveAllListeners(this);
        Model.IsHeroOnTable.RemoveAllListeners(this);
        Model.InviteSlotModel.EmptySlotsMask.RemoveAllListeners(this);
		Model.InviteSlotModel.FilteredOnlineFriends.ItemAdded -=  FriendsAddedRemoved;
		Model.InviteSlotModel.FilteredOnlineFriends.ItemRemoved -=  FriendsAddedRemoved;
		Model.InviteSlotModel.FilteredOnlineFriends.ItemUpdated -= FriendsChanged;
	}

	/// <summary>
	/// Creates all the players slots. It creates a hero slot if the local player is on table or a player slot with $_playerSlotPrefab.
	/// </summary>
	protected void CreateSlots()
	{
		// The enum's numeric value is used as the number of seats.
		int slotCount = (int)Model.SlotCount.Value;
		// The transform set must be in place before GetSlotTransform is called.
		_currentTransformSet = GameTableViewUtilities.CreateSlotTransforms(_currentTransformSet, Model.SlotCount.Value,
			_2SlotTransformSetPrefab, _6SlotTransformSetPrefab, _10SlotTransformSetPrefab, _slotTransformsParent);
		_playerSlots.Add(CreatePlayerSlot(0, Model.SlotCount.Value, GetSlotTransform(0), Model.IsHeroOnTable.Value ? _heroSlotPrefab : _playerSlotPrefab));
		for (int i = 1; i < slotCount; ++i)
		{
			_playerSlots.Add(CreatePlayerSlot(i, Model.SlotCount.Value, GetSlotTransform(i), _playerSlotPrefab));
		}
	}

	/// <summary>
	/// Re-parents every view onto the current transform set, which may have been replaced for a new
	/// seat count.
	/// </summary>
	protected void UpdateSlots()
	{
		int slotCount = (int)Model.SlotCount.Value;
		for (int i = 0; i < slotCount; ++i)
		{
			GameTablePlayerSlotView playerSlot = _playerSlots[i];
			// Update correctly the slots parent using the hero prefab slot instead the player prefab slot.
			playerSlot.transform.SetParent(GetSlotTransform(i));
		}
	}

	private GameTablePlayerSlotView CreatePlayerSlot(
		int index,
		TableSlotCount slotCount,
		Transform parent,
		GameTablePlayerSlotView prefab)
	{
		GameObject slotGameObject = Object.Instantiate(prefab.gameObject);
		RectTransform rt = slotGameObject.GetComponent<RectTransform>();
		rt.SetParent(parent, false);
		Utilities.ResetTransform(rt);
		GameTablePlayerSlotView slotView = slotGameObject.GetComponent<GameTablePlayerSlotView>();
		slotView.SetIndexAndSlotCount(index, slotCount);
		return slotView;
	}

	private InviteSlotView CreateInviteSlot(Transform parent)
    {
        GameObject inviteSlotGameObject = Object.Instantiate(_inviteSlotPrefab.gameObject);
        RectTransform rt = inviteSlotGameObject.GetComponent<RectTransform>();     
        rt.SetParent(parent, false);
        Utilities.ResetTransform(rt);
        return inviteSlotGameObject.GetComponent<InviteSlotView>();
    }


    /// <summary>
    /// Assigns the player slot models to the view slots
    /// </summary>
    private void OnSlotsChange(){
        int slotCount = (int)Model.SlotCount.Value;
        // Views are only added, never removed. When the count shrinks, the extra views just lose
        // their model below.
        if (slotCount > _playerSlots.Count)
        {
            _currentTransformSet = GameTableViewUtilities.CreateSlotTransforms(_currentTransformSet, Model.SlotCount.Value,
                _2SlotTransformSetPrefab, _6SlotTransformSetPrefab, _10SlotTransformSetPrefab, _slotTransformsParent);
            for (int i = _playerSlots.Count; i < slotCount; ++i)
            {
                _playerSlots.Add(CreatePlayerSlot(i, Model.SlotCount.Value, GetSlotTransform(i), _playerSlotPrefab));
            }
        }
        for (int viewSlotIndex = 0; viewSlotIndex < slotCount; ++viewSlotIndex)
        {
            // Applies the seat offset so the local view order can differ from the server seat
            // order. A negative result leaves that view's model unchanged.
            int modelSlotIndex = GameTableViewUtilities.BoardIndexToModelIndexTransform(viewSlotIndex, Model.SlotSeatOffset.Value, slotCount);
            if (modelSlotIndex >= 0)
            {
                _playerSlots[viewSlotIndex].Model = Model.PlayerSlotModels[modelSlotIndex];
            }
        }
        for (int i = slotCount; i < _playerSlots.Count; i++)
        {
            _playerSlots[i].Model = null;
        }
        UpdateSlots();
        UpdateInviteSlot();
    }

    private void UpdateHeroSlot()
    {
        GameTablePlayerSlotView playerSlot = _playerSlots[0];
        // The replacement is created before the old view is destroyed. OnSlotsChange then gives
        // the new instance its model.
        _playerSlots[0] = CreatePlayerSlot(0, Model.SlotCount.Value, GetSlotTransform(0), Model.IsHeroOnTable.Value ? _heroSlotPrefab : _playerSlotPrefab);
        Destroy(playerSlot.gameObject);
        OnSlotsChange();
    }

	private void UpdateInviteSlot()
	{
		int slot = -1;
		int slotCount = (int)Model.SlotCount.Value;
		if (Model.IsHeroOnTable.Value && !Model.IsTournamentTable && Model.InviteSlotModel.SlotVisible)
		{
			// Searches from the last seat down and stops before 0, so the hero's seat is never
			// offered. The highest free seat wins.
			for (int viewSlotIndex = slotCount - 1; viewSlotIndex > 0; viewSlotIndex--)
			{
				int modelSlotIndex = GameTableViewUtilities.BoardIndexToModelIndexTransform(viewSlotIndex, Model.SlotSeatOffset.Value, slotCount);
				// && binds tighter than ||, so a seat is free when it is EMPTY, or when it is
				// CLEAN and was EMPTY before cleaning.
				if (Model.PlayerSlotModels[modelSlotIndex].SlotState.Value == SlotState.EMPTY ||
					Model.PlayerSlotModels[modelSlotIndex].SlotState.Value == SlotState.CLEAN &&
					Model.PlayerSlotModels[modelSlotIndex].SlotStateBeforeClean == SlotState.EMPTY)
				{
					slot = viewSlotIndex;
					break;
				}
			}
		}

		if (slot > 0)
		{
			// An existing invite view is reused and moved rather than created again.
			if (_inviteSlot == null)
			{
				_inviteSlot = Object.Instantiate(_inviteSlotPrefab, GetSlotTransform(slot), false);
			}
			else
			{
				_inviteSlot.transform.SetParent(GetSlotTransform(slot), false);
			}

			_inviteSlot.Model = Model.InviteSlotModel;
			// The middle seat is shifted 60 units along x. Integer division picks seat 3 of 6,
			// seat 5 of 10 and seat 1 of 2.
			float XOffset = (slot == slotCount/2) ? 60f : 0f;
			_inviteSlot.transform.localPosition = new Vector3(XOffset, 0, 0);
		}
		else if (_inviteSlot)
		{
			Destroy(_inviteSlot.gameObject);
			_inviteSlot = null;
		}
	}


	private RectTransform GetSlotTransform(int index)
    {
        return _currentTransformSet.Transforms[index];
    }

	private void FriendsAddedRemoved(int item)
	{
		UpdateInviteSlot();
	}
	private void FriendsChanged(int index, int item)
	{
		UpdateInviteSlot();
	}

}

/*
 * Keeps one MissionCardView per mission slot in a scroll view. It mirrors the shared MissionsModel
 * list through that list's add, update and remove events. Each card holds its own copy of the
 * mission data, so an update can compare the old ID and group with the new ones before copying the
 * fields over. Horizontal scrolling is switched off while the surrounding swipeable view is
 * moving.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionView : MonoBehaviour {
    [SerializeField]
    private MissionCardView _missionCardViewPrefab;
    [SerializeField]
    private ScrollRect _scrollRect;

    /// <summary>
    /// Cards keyed by mission slot, with at most one card per slot.
    /// </summary>
    private Dictionary<int, MissionCardView> _missionList = new Dictionary<int, MissionCardView>();

    /// <summary>
    /// Subscribes before building cards from the existing list; CreateSlot's slot check skips any
    /// mission already added.
    /// </summary>
    public void Start() {
        SetOffests();
        DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemAdded += OnMissionAdded;
        DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemUpdated += OnMissionUpdated;
        DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemRemoved += OnMissionRemoved;
        InitMissionList();

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        swipeableView.OnMove += OnMove;
    }

    /// <summary>
    /// Unsubscribes from the list only if the container and missions model still exist.
    /// </summary>
    public void OnDestroy() {
        if (DashboardModelsContainer.Instance != null && DashboardModelsContainer.Instance.MissionsModel != null)
        {
            DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemAdded -= OnMissionAdded;
            DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemUpdated -= OnMissionUpdated;
            DashboardModelsContainer.Instance.MissionsModel.MissionList.ItemRemoved -= OnMissionRemoved;
        }

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        swipeableView.OnMove -= OnMove;
    }

    private void OnMove(bool move)
    {
        _scrollRect.horizontal = !move;
    }
	
	/// <summary>
	/// Zeroes the left and right offsets so the rect's sides sit on its anchors, keeping the
	/// vertical offsets.
	/// </summary>
	private void SetOffests() 
	{   
        RectTransform defoultRect = gameObject.GetComponent<RectTransform>();
        defoultRect.offsetMin = new Vector2(0, defoultRect.offsetMin.y);
        defoultRect.offsetMax = new Vector2(0, defoultRect.offsetMax.y);
	}
	
	private void InitMissionList() 
	{
        foreach (var item in DashboardModelsContainer.Instance.MissionsModel.MissionList) 
		{
            CreateSlot(item);
        }
    }


    private void OnMissionAdded(MissionModel missionModel) {
        CreateSlot(missionModel);
    }

    /// <summary>
    /// A slot that already has a card is ignored. The card gets a field-by-field copy instead of
    /// the list's object, which keeps the previous values available for comparison in
    /// OnMissionUpdated. It is parented to the scroll content without keeping world position.
    /// </summary>
    private void CreateSlot(MissionModel missionModel) {
        if (!_missionList.ContainsKey(missionModel.Slot)) {
            var cardGo = Instantiate(_missionCardViewPrefab.gameObject);
            var cardView = cardGo.GetComponent<MissionCardView>();
            MissionModel model = new MissionModel();
            model.ID = missionModel.ID;
            model.Group = missionModel.Group;
            model.Counter = missionModel.Counter;
            model.Target = missionModel.Target;
            model.Slot = missionModel.Slot;
            model.PrizeType = missionModel.PrizeType;
            model.PrizeValue = missionModel.PrizeValue;
            model.Description = missionModel.Description;
            model.Abortable = missionModel.Abortable;
            model.VipPoints = missionModel.VipPoints;
            model.DeadlineTimestamp = missionModel.DeadlineTimestamp;

            _missionList.Add(model.Slot, cardView);

            cardView.Model = model;

            cardView.transform.SetParent(_scrollRect.content, false);
        }
    }

    /// <summary>
    /// An update for an unknown slot creates a card instead. A different ID or group, for example a
    /// move from "locked" to another group, is reported to the card as a new state, which plays the
    /// flip.
    /// </summary>
    private void OnMissionUpdated(int index, MissionModel model) {
        if (!_missionList.ContainsKey(model.Slot)) {
            OnMissionAdded(model);
            return;
        }
        MissionCardView missionView = _missionList[model.Slot];

        bool newCardState = (missionView.Model.ID != model.ID || missionView.Model.Group != model.Group);

        missionView.Model.ID = model.ID;
        missionView.Model.Group = model.Group;
        missionView.Model.Counter = model.Counter;
        missionView.Model.Target = model.Target;
        missionView.Model.Slot = model.Slot;
        missionView.Model.PrizeType = model.PrizeType;
        missionView.Model.PrizeValue = model.PrizeValue;
        missionView.Model.Description = model.Description;
        missionView.Model.Abortable = model.Abortable;
        missionView.Model.VipPoints = model.VipPoints;
        missionView.Model.DeadlineTimestamp = model.DeadlineTimestamp;
        missionView.ModelUpdate(newCardState);
    }

    /// <summary>
    /// Unknown slots are ignored; otherwise the card is dropped from the map and its GameObject
    /// destroyed.
    /// </summary>
    private void OnMissionRemoved(MissionModel model) {
        if (_missionList.ContainsKey(model.Slot)) {
            MissionCardView mission = _missionList[model.Slot];
            _missionList.Remove(model.Slot);
            Destroy(mission.gameObject);
        }
    }
}

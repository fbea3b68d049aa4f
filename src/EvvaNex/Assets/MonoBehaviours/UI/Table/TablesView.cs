/*
 * Follows the table manager's tables model and its current table GID. On each GID change, the
 * listeners point the table info, action panel and hand strength meter views at the matching
 * table's sub-models. They also update the table list's current GID and move the hand-number
 * subscription to the new table's logic. Tables added to or removed from the model are mirrored
 * into the table list, and removing the last one shows the dashboard. The Set...View methods use
 * Model, so they need the Model assigned in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TablesView : View<TablesModel, EmptyController<TablesModel>>
{
	private GameActionPanelView _gameActionPanelView;
	private HandStrengthMeterMobileView _handStrengthMeterView;

	#region Tables View

	[SerializeField]
	private TablesViewList _tableList;

	[SerializeField]
	private Text _handNumberText;

	#endregion

	#region TableInfo

	private TableInfoView _tableInfoView;

	public void SetTableInfoView(TableInfoView view)
	{
		_tableInfoView = view;
		Model.CurrentTableGID.AddListener(delegate(string val)
		{
			// A non-empty GID is required. An empty GID leaves the info view on its previous
			// model.
			if (Model.Tables.Count > 0 && val != string.Empty)
			{
				// Find returns the first table whose observable GID equals the new current GID.
				_tableInfoView.Model = Model.Tables.Find(x => x.TableGID.Value == val).TableInfoModel;
			}
		}, true);
	}
	#endregion

	#region GameActionPanel

	public void SetGameActionPanelView(GameActionPanelView view)
	{
		_gameActionPanelView = view;

		Model.CurrentTableGID.AddListener(delegate(string val)
		{
			_tableList.CurrentTableGID = val;

			// The table list receives every GID, including empty ones, before the action panel
			// guard is checked.
			if (Model.Tables.Count > 0 && val != string.Empty)
			{
				_gameActionPanelView.Model = Model.Tables.Find(x => x.TableGID.Value == val).GameActionPanelContainerModel;
				_gameActionPanelView.UpdateActionPanel();
			}
		}, true);
	}
	#endregion

	#region HandStrengthMeter

	public void SetHandStrengthMeterView(HandStrengthMeterMobileView view)
	{
		_handStrengthMeterView = view;

		Model.CurrentTableGID.AddListener(UpdateHSM, true);
	}

	private void UpdateHSM(string tableGID)
	{
		if (Model.Tables.Count > 0 && tableGID != string.Empty)
		{
			var model = Model.Tables.Find(x => x.TableGID.Value == tableGID).GameTableSlotsContainerModel;

			if (model != null)
			{
				// The hero's slot is located by matching each slot's PlayerID with our player ID.
				var playerSlotModel = model.PlayerSlotModels.Find(x => x.PlayerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value);

				// The meter gets a model only when the hero has a slot and the table reports the
				// hero on it. Otherwise it is cleared to null.
				_handStrengthMeterView.Model = playerSlotModel != null && model.IsHeroOnTable.Value ? playerSlotModel.HandStrengthMeterModel : null;
			}
		}
	}

	#endregion

	protected override void Bind()
	{
		base.Bind();

		Model.Tables.ItemAdded += AddItem;
		Model.Tables.ItemRemoved += RemoveItem;

		Model.CurrentTableGID.AddListener(delegate(string val)
		{
			// This acts only on a real change. The old table's hand-number listener is removed
			// before one is added to the new table, so the label follows only the current table.
			if (_currentTableGID != val)
			{
				var tableLogic = Singleton<TableManager>.Instance.GetGameTableLogic(_currentTableGID);
				if (tableLogic != null)
				{
					tableLogic.HandNumber.RemoveListener(OnHandNumberChange);
				}

				_currentTableGID = val;

				tableLogic = Singleton<TableManager>.Instance.GetGameTableLogic(_currentTableGID);
				if (tableLogic != null)
				{
					tableLogic.HandNumber.AddListener(OnHandNumberChange, true);
				}
			}
		}, true);
	}

	protected override void Unbind()
	{
		base.Unbind();

		Model.Tables.ItemAdded -= AddItem;
		Model.Tables.ItemRemoved -= RemoveItem;

		Model.CurrentTableGID.RemoveAllListeners(this);

		// Detaches the action panel and meter from table models, so they stop showing this table
		// data after unbinding.
		_gameActionPanelView.Model = null;
		_handStrengthMeterView.Model = null;
	}

	protected override void Awake()
	{
		base.Awake();
		// The model comes from the table manager rather than the inspector.
		Model = Singleton<TableManager>.Instance.GameTablesModel;
	}

	private void OnHandNumberChange(string handNumber)
	{
		// "123" shows as "#123". A null or empty value clears the label.
		_handNumberText.text = string.IsNullOrEmpty(handNumber) ? string.Empty : ("#" + handNumber);
	}

	private string _currentTableGID;

	#region TablesView help methods

	private void AddItem(GameTableModel item)
	{
		_tableList.AddItem(item);

		// Each added table re-runs UpdateHSM for its own GID whenever its hero-on-table flag
		// changes.
		item.GameTableSlotsContainerModel.IsHeroOnTable.AddListener(delegate (bool value)
			{
				UpdateHSM(item.TableGID.Value);
			}, true);
	}

	private void RemoveItem(GameTableModel item)
	{
		_tableList.RemoveItem(item);

		item.GameTableSlotsContainerModel.IsHeroOnTable.RemoveListener(delegate (bool value)
		{
			UpdateHSM(item.TableGID.Value);
		});

		// When the last table is removed, the dashboard is shown.
		if (Model.Tables.Count == 0)
		{
			Singleton<ViewsManager>.Instance.ShowDashboard();
		}
	}

	#endregion
}

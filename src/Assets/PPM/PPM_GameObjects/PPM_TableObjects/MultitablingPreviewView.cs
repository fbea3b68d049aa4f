/*
 * Mirrors the model's mini tables into MiniTableList and forwards the current table GID to it. It
 * fills the remaining room with "open new table" buttons, so mini tables and buttons together come
 * to _maxButtonsCount. On Awake it registers itself with TableManager and turns automatic table
 * switching on. When the last mini table is removed it goes back to the dashboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultitablingPreviewView : View<MultitablingPreviewModel, MultitablingPreviewController<MultitablingPreviewModel>>
{
	[SerializeField]
	private MiniTableList _miniTableList;
	[SerializeField]
	private Transform _openTableList;
	[SerializeField]
	private Button _openTableButtonPrefab;
	[SerializeField]
	private int _maxButtonsCount = 4;

	protected override void Bind()
	{
		base.Bind();
		Model.MiniTables.ItemAdded += AddItem;
		Model.MiniTables.ItemRemoved += RemoveItem;
		Model.CurrentTableGID.AddListener(delegate (string value)
		{
			_miniTableList.CurrentTableGID = value;
		}, true);
		// Clearing before re-adding means a second Bind rebuilds the list rather than duplicating
		// views for tables that already exist.
		_miniTableList.Clear();
		foreach (MiniGameTableModel item in Model.MiniTables)
		{
			_miniTableList.AddItem(item);
		}
		UpdateOpenTableButtons();
	}

	protected override void Unbind()
	{
		base.Unbind();
		Model.MiniTables.ItemAdded -= AddItem;
		Model.MiniTables.ItemRemoved -= RemoveItem;
		Model.CurrentTableGID.RemoveAllListeners(this);
	}

	protected override void Awake()
	{
		base.Awake();
		Singleton<TableManager>.Instance.SetMultitablingPreviewView(this);
        Singleton<TableManager>.Instance.AutoSwitchActive = true;
	}

	private void OnOpenNewTableClick()
	{
		Controller.OpenNewTable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void AddItem(MiniGameTableModel item)
	{
		_miniTableList.AddItem(item);
		UpdateOpenTableButtons();
	}

	private void RemoveItem(MiniGameTableModel item)
	{
		_miniTableList.RemoveItem(item);
		UpdateOpenTableButtons();
		if(Model.MiniTables.Count == 0)//minitables are closed elsewhere, not only here
		{
			Singleton<ViewsManager>.Instance.ShowDashboard();
		}
	}

	private void UpdateOpenTableButtons()
	{
		//_miniTableList already updated, no item has been removed or added
		int itemsToShow = Mathf.Clamp(_maxButtonsCount - _miniTableList.GetItemsCount(), 0, _maxButtonsCount);
		int currentButtonsCount = _openTableList.childCount;
		for (int i = 0 ; i < itemsToShow - currentButtonsCount; i++)//if i need more, create them and set listener
        {
			Button newButton = Instantiate(_openTableButtonPrefab, _openTableList);
			newButton.onClick.AddListener(OnOpenNewTableClick);
        }
		// Destroy takes effect at the end of the frame, so childCount and child indices do not
		// shift inside this loop. Removing 2 excess buttons destroys children 0 and 1.
		for (int i = 0; i < currentButtonsCount - itemsToShow; i++)//if i need less, remove excess and its listeners
        {
			Button oldButton = _openTableList.GetChild(i).GetComponent<Button>();
			oldButton.onClick.RemoveAllListeners();
			Destroy(oldButton.gameObject);
        }
	}
}

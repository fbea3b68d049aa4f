/*
 * Unity view for one table. Bind gives each child container view its matching sub-model of
 * GameTableModel, and Unbind sets them back to null and drops IsGameInProgress listeners
 * registered under this view. Awake registers the view with TableManager and OnDestroy removes it,
 * so TableManager.GetGameTableView can find it by table GID.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTableView : TableView<GameTableModel, EmptyController<GameTableModel>>
{
    /// <summary>
    /// Unity game object that contains player slot views
    /// </summary>
    [SerializeField]
    protected GameTableSlotContainerView _gameTableSlotContainerView;
    [SerializeField]
    private GameTableMessageLabelContainerView _gameTableMessageLabelContainerView;
    [SerializeField]
    private GameTableHoleCardsContainerView _gameTableHoleCardsContainerView;
    [SerializeField]
    private GameTableCommunityCardsContainerView _gameTableCommunityCardsContainerView;
    [SerializeField]
    private GameTableDealerButtonContainerView _gameTableDealerButtonContainerView;
    [SerializeField]
    private GameTablePotsView _gameTablePotsView;

    [SerializeField]
    private Image _tableImage;
    [SerializeField]
    private CanvasGroup _panelCanvasGroup;

    protected override void Bind()
    {
        base.Bind();

        _gameTableDealerButtonContainerView.Model = Model.GameTableDealerButtonContainerModel;
        _gameTableHoleCardsContainerView.Model = Model.GameTableHoleCardsContainerModel;
        _gameTableCommunityCardsContainerView.Model = Model.GameTableCommunityCardsContainerModel;
        _gameTableSlotContainerView.Model = Model.GameTableSlotsContainerModel;
        _gameTableMessageLabelContainerView.Model = Model.GameTableMessageLabelContainerModel;
        _gameTablePotsView.Model = Model.GameTablePotsModel;
    }

    protected override void Unbind()
    {
        base.Unbind();

        _gameTableMessageLabelContainerView.Model = null;
        _gameTableHoleCardsContainerView.Model = null;
        _gameTableCommunityCardsContainerView.Model = null;
        _gameTableSlotContainerView.Model = null;
        _gameTablePotsView.Model = null;
        _gameTableDealerButtonContainerView.Model = null;

        // Listeners registered under this view would otherwise stay on the model after unbinding.
        Model.IsGameInProgress.RemoveAllListeners(this);
    }

    protected override void Awake()
    {
        base.Awake();

        Singleton<TableManager>.Instance.AddGameTableView(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The manager instance is checked because it may be null by the time this view is
        // destroyed.
        if (Singleton<TableManager>.Instance != null)
        {
            Singleton<TableManager>.Instance.RemoveGameTableView(this);
        }
    }

    /// <summary>
    /// Only button IDs 0 to 9 are passed to the dealer button container; any other ID returns null.
    /// </summary>
    public RectTransform GetDealerButtonPosition(int buttonId)
    {
        if (buttonId >= 0 && buttonId < 10)
        {
            return _gameTableDealerButtonContainerView.GetDealerButtonTransform(buttonId);
        }

        return null;
    }

    /// <summary>
    /// Maps a seat number to its on-screen slot using the model's seat offset. For example, with 6
    /// slots and offset 2, seat 1 gives (6 - 2 + 1) % 6 = 5.
    /// </summary>
    public int AbsoluteToRelativePosition(int absolutePosition)
    {
        return GameTableViewUtilities.BoardIndexToViewIndexTransform(
            absolutePosition,
            Model.GameTableSlotsContainerModel.SlotSeatOffset.Value,
            Model.GameTableSlotsContainerModel.SlotCount.Value);
    }
}

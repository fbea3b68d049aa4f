/*
 * Holds one table's state: observable values and the child models that GameTableView binds to its
 * container views. TableManager creates it when a table connection opens and fills in the GID, ID
 * and buy-in model.
 */
using System;

/// <summary>
/// Model for the table
/// </summary>
[Serializable]
public class GameTableModel : Model
{
    public ObservableField<string> TableGID = new ObservableField<string>();
    public ObservableField<int> TableID = new ObservableField<int>();
    /// <summary>
    /// Starts at -1, which TableManager.TournamentIDFromTableGID returns for a table found without
    /// a tournament.
    /// </summary>
    public ObservableField<int> TournamentID = new ObservableField<int>(-1);
    public ObservableField<int> TournamentTemplateID = new ObservableField<int>();
    public ObservableField<long> SmallBlind = new ObservableField<long>();
    public ObservableField<long> BigBlind = new ObservableField<long>();
    public ObservableField<GameType> GameType = new ObservableField<GameType>();
    public GameTableCommunityCardsContainerModel GameTableCommunityCardsContainerModel = new GameTableCommunityCardsContainerModel();
    public GameTableDealerButtonContainerModel GameTableDealerButtonContainerModel = new GameTableDealerButtonContainerModel();
    public GameTableHoleCardsContainerModel GameTableHoleCardsContainerModel = new GameTableHoleCardsContainerModel();
    public GameTableMessageLabelContainerModel GameTableMessageLabelContainerModel = new GameTableMessageLabelContainerModel();
    public GameTableSlotContainerModel GameTableSlotsContainerModel = new GameTableSlotContainerModel();
    public GameActionPanelModel GameActionPanelContainerModel = new GameActionPanelModel();
    public ChatModel ChatModel = new ChatModel();
    public ChatModel RoomChatModel = new ChatModel();
    public GameTablePotsModel GameTablePotsModel = new GameTablePotsModel();
    public TableInfoModel TableInfoModel = new TableInfoModel();
    public ObservableField<bool> IsGameInProgress = new ObservableField<bool>();
    public bool AnswerBlinds;
    /// <summary>
    /// Assigned by TableManager.OpenGameTable; null until then.
    /// </summary>
    public BuyInWindowModel BuyInWindowModel;
    /// <summary>
    /// Not initialized here; TableManager.GetTableActionsButtons returns whatever this holds.
    /// </summary>
    public BitArray32 TableActionButtons;
}

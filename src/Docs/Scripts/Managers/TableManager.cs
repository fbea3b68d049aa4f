/*
 * Tracks the client's open game tables and which one has focus. Connection open and close events,
 * subscribed in Initialize, drive OpenGameTable and CloseGameTable. A new GameTableModel waits in
 * TablesWaitingToOpen until its full-table-data event moves it into Tables and adds a matching
 * mini model to the multitabling preview. Setting CurrentTableGID pushes the focus to the tables
 * model, the window and sound contexts, the preview model and OnCurrentTableGIDChanged listeners.
 * Update counts down the move timers on the mini models, and with auto switch on, focus goes to
 * the table with the least time left to act.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
    /// <summary>
    /// Shared lists of open and pending tables; GetGameTableModel and TableExist search both, while
    /// most GID lookups here search only Tables.
    /// </summary>
    public TablesModel GameTablesModel = new TablesModel();
    /// <summary>
    /// Follows the AutoSwitch client setting through the listener added in Start, and gates the
    /// priority-based focus switches in CloseGameTable, AddTableEvent and
    /// SwitchToHighestPriorityTable.
    /// </summary>
    public bool AutoSwitchActive = true;
    public MultitablingPreviewModel MultitablingPreviewModel = new MultitablingPreviewModel();

    /// <summary>
    /// Cap on open plus pending tables together, compared in MaxTableCountReached.
    /// </summary>
    public const int MAX_TABLE_COUNT = 4;

    /// <summary>
    /// Called when current table is changed
    /// The arg is the gid of the new focused table
    /// </summary>
    public Action<string> OnCurrentTableGIDChanged;
    private MultitablingPreviewView _multitablingPreviewView;
    /// <summary>
    /// Table configs matched by Server.GID or Server.TableID; AddTableConfig skips a config whose
    /// GID is already present.
    /// </summary>
    private List<TableConfig> _tablesConfigList = new List<TableConfig>();
    private string _currentTableGID;
    /// <summary>
    /// Index into GameTablesModel.Tables of the focused table, kept in step with _currentTableGID
    /// by the two setters, which call each other.
    /// </summary>
    private int _currentTableIndex;
    /// <summary>
    /// Filled by GameTableView.Awake and emptied by its OnDestroy; GetGameTableView searches it by
    /// model GID.
    /// </summary>
    private List<GameTableView> _gameTableViews = new List<GameTableView>();

    public string CurrentTableGID
    {
        get { return _currentTableGID; }
        set
        {
            if (_currentTableGID != value)
            {
                _currentTableGID = value;

                // FindIndex gives -1 for an empty or unknown GID, and the CurrentTableIndex setter
                // then clamps to table 0 and sets this property again. So while tables are open,
                // clearing the GID refocuses the first table, and the remaining steps here read
                // the field, which by then holds that table's GID.
                CurrentTableIndex = GameTablesModel.Tables.FindIndex(x => x.TableGID.Value == _currentTableGID);

                if (!string.IsNullOrEmpty(_currentTableGID))
                {
                    // Make sure tables are visible
                    Singleton<ViewsManager>.Instance.ShowTables();
                }

                GameTablesModel.CurrentTableGID.ForceValue = _currentTableGID;

                // Update context for WindowsManager
                Singleton<WindowsManager>.Instance.SwitchContext(_currentTableGID);

                // Update context for SoundsManager
                Singleton<SoundManager>.Instance.SwitchContext(_currentTableGID);

                MultitablingPreviewModel.CurrentTableGID.ForceValue = _currentTableGID;

                // Listeners receive the new GID, which is empty when no table has focus.
                if (OnCurrentTableGIDChanged != null)
                {
                    OnCurrentTableGIDChanged(_currentTableGID);
                }
            }

            
        }
    }

    /// <summary>
    /// Returns 0 when no open table has the GID; tables still waiting to open are not searched.
    /// </summary>
    public int TableIDFromTableGID(string tableGID)
    {
        var t = GameTablesModel.Tables.Find(x => x.TableGID.Value == tableGID);

        return t != null ? t.TableID.Value : 0;
    }

    /// <summary>
    /// Returns 0 for an unknown GID, but a found table whose TournamentID was never set gives its
    /// initial value of -1.
    /// </summary>
    public int TournamentIDFromTableGID(string tableGID)
    {
        var t = GameTablesModel.Tables.Find(x => x.TableGID.Value == tableGID);

        return t != null ? t.TournamentID.Value : 0;
    }

    public int CurrentTableIndex
    {
        get { return _currentTableIndex; }
        // Out-of-range values clamp. With 3 tables, 5 becomes 2 and -1 becomes 0, and that table's
        // GID becomes current. With no tables, the GID is cleared and the index keeps the
        // out-of-range value.
        set
        {
            if (_currentTableIndex != value)
            {
                _currentTableIndex = value;
                if (_currentTableIndex < 0)
                {
                    if (GameTablesModel.Tables.Count > 0)
                    {
                        _currentTableIndex = 0;
                        CurrentTableGID = GameTablesModel.Tables[_currentTableIndex].TableGID.Value;
                    }
                    else
                    {
                        CurrentTableGID = string.Empty;
                    }
                }
                else if (_currentTableIndex >= GameTablesModel.Tables.Count)
                {
                    if (GameTablesModel.Tables.Count > 0)
                    {
                        _currentTableIndex = GameTablesModel.Tables.Count - 1;
                        CurrentTableGID = GameTablesModel.Tables[_currentTableIndex].TableGID.Value;
                    }
                    else
                    {
                        CurrentTableGID = string.Empty;
                    }
                }
                else
                {
                    CurrentTableGID = GameTablesModel.Tables[_currentTableIndex].TableGID.Value;
                }
            }
        }
    }

    /// <summary>
    /// Only open tables count; a table still waiting for its full data gives false.
    /// </summary>
    public bool HeroOnTable(string tableGID)
    {
        var game = GameTablesModel.Tables.Find(x => x.TableGID.Value == tableGID);

        return game != null;
    }

    public bool HeroOnTournamentTable(int tournamentID)
    {
        // Since TournamentID starts at -1, passing -1 matches any table whose tournament ID was
        // left at that value.
        var game = GameTablesModel.Tables.Find(x => x.TournamentID.Value == tournamentID);

        return game != null;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (Singleton<ConnectionManager>.Instance != null)
        {
            Singleton<ConnectionManager>.Instance.OnTableConnectionOpen -= OnTableConnectionOpen;
            Singleton<ConnectionManager>.Instance.OnTableConnectionClose -= OnTableConnectionClose;
        }

        if (Singleton<ClientSettingsService>.Instance != null)
        {
            Singleton<ClientSettingsService>.Instance.AutoSwitch.RemoveAllListeners(this);
        }
    }

    /// <summary>
    /// Each call adds another pair of subscriptions, so calling it twice would open and close each
    /// table twice.
    /// </summary>
    public void Initialize()
    {
        Singleton<ConnectionManager>.Instance.OnTableConnectionOpen += OnTableConnectionOpen;
        Singleton<ConnectionManager>.Instance.OnTableConnectionClose += OnTableConnectionClose;
    }

    /// <summary>
    /// Builds the table model with a fresh buy-in model. Auto top-up and auto rebuy are taken from
    /// client settings and the bankroll from the player's game chips; the limits and money on table
    /// start at 0.
    /// </summary>
    public void OpenGameTable(TableConnection tableConnection, int tableID, string tableGID)
    {
        GameTableModel gameTableModel = new GameTableModel();
        gameTableModel.TableGID.Value = tableGID;
        gameTableModel.TableID.Value = tableID;

        BuyInWindowModel buyInWindowModel = new BuyInWindowModel();
        gameTableModel.BuyInWindowModel = buyInWindowModel;

        buyInWindowModel.TableGID = tableGID;
        buyInWindowModel.Initialized = false;
        buyInWindowModel.Type.Value = BuyInType.BUY_IN;
        buyInWindowModel.AutoTopUp.Value = Singleton<ClientSettingsService>.Instance.AutoTopUp.Value;
        buyInWindowModel.AutoRebuy.Value = Singleton<ClientSettingsService>.Instance.AutoRebuy.Value;
        buyInWindowModel.MinValue.Value = 0;
        buyInWindowModel.MaxValue.Value = 0;
        buyInWindowModel.MoneyOnTable.Value = 0;
        buyInWindowModel.Bankroll.Value = Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value;

        tableConnection.GameTableLogic.SetGameTableModel(gameTableModel);

        // Both branches queue the model and wait for full data. A duplicate GID or a full table
        // count also shows the table-count-limit window for this connection.
        if (!TableExist(tableGID) && !MaxTableCountReached())
        {
            // Add table
            GameTablesModel.TablesWaitingToOpen.Add(gameTableModel);
            tableConnection.GameTableLogic.OnFullTableDataReceived += OnFullTableDataReceived;
        }
        else
        {
            GameTablesModel.TablesWaitingToOpen.Add(gameTableModel);
            tableConnection.GameTableLogic.OnFullTableDataReceived += OnFullTableDataReceived;
            TableCountLimitExceededWindowService.ShowWindow(tableConnection, gameTableModel);
        }
    }

    public void SetMultitablingPreviewView(MultitablingPreviewView view)
    {
        _multitablingPreviewView = view;
        _multitablingPreviewView.Model = MultitablingPreviewModel;
    }

    /// <summary>
    /// Removes the table from the open list, the pending list and the preview, and moves focus when
    /// the closed table had it.
    /// </summary>
    public void CloseGameTable(TableConnection tableConnection, string tableGID)
    {
        var gameTableLogic = tableConnection.GameTableLogic;
        if (gameTableLogic != null)
        {
            gameTableLogic.OnFullTableDataReceived -= OnFullTableDataReceived;
            gameTableLogic.InviteSlotLogic.RemoveListeners();
        }

        GameTableModel gameTableModel = GameTablesModel.Tables.Find(x => x.TableGID.Value == tableGID);
        if (gameTableModel != null)
        {
            GameTablesModel.Tables.Remove(gameTableModel);
        }

        GameTableModel waitingTableModel = GameTablesModel.TablesWaitingToOpen.Find(x => x.TableGID.Value == tableGID);
        if (waitingTableModel != null)
        {
            GameTablesModel.TablesWaitingToOpen.Remove(waitingTableModel);
        }

        // Close event
        var miniGameTableModel = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableGID);
        if (miniGameTableModel != null)
        {
            // Remove context for WindowsManager
            Singleton<WindowsManager>.Instance.RemoveContext(tableGID);

            MultitablingPreviewModel.MiniTables.Remove(miniGameTableModel);
            // Closing the last preview table clears the focus.
            if (MultitablingPreviewModel.MiniTables.Count == 0)
            {
                CurrentTableGID = string.Empty;
            }
            else if (tableGID == CurrentTableGID)
            {
                // With auto switch on, focus goes to the waiting table with the least time left,
                // if any; otherwise, as with auto switch off, it goes to the last table in the
                // preview list.
                if (AutoSwitchActive)
                {
                    List<string> priorityTables = GetTablesWithEvents();
                    if (priorityTables.Count == 0)
                    {
                        CurrentTableGID = MultitablingPreviewModel.MiniTables[MultitablingPreviewModel.MiniTables.Count - 1].TableGID;
                    }
                    else
                    {
                        SwitchToHighestPriorityTable();
                    }
                }
                else
                {
                    CurrentTableGID = MultitablingPreviewModel.MiniTables[MultitablingPreviewModel.MiniTables.Count - 1].TableGID;
                }
            }
        }

        Singleton<EFGame>.Instance.CloseTable(GetGameTableLogic(tableGID));
        Singleton<EFGameStop>.Instance.CloseTable(gameTableLogic.TableID);
    }

    /// <summary>
    /// Pending tables are searched before open ones; returns null when neither list has the GID.
    /// </summary>
    private GameTableModel GetGameTableModel(string tableGID)
    {
        GameTableModel gameTableModel = GameTablesModel.TablesWaitingToOpen.Find(x => x.TableGID.Value == tableGID);
        if (gameTableModel != null)
        {
            return gameTableModel;
        }

        gameTableModel = GameTablesModel.Tables.Find(x => x.TableGID.Value == tableGID);
        if (gameTableModel != null)
        {
            return gameTableModel;
        }

        return null;
    }

    public void AddGameTableView(GameTableView gameTableView)
    {
        // Keeps each view in the list once even if registered again.
        if (!_gameTableViews.Contains(gameTableView))
        {
            _gameTableViews.Add(gameTableView);
        }
    }

    public void RemoveGameTableView(GameTableView gameTableView)
    {
        _gameTableViews.Remove(gameTableView);
    }

    public TableSlotCount GetTableSlotCount(string tableGID)
    {
        GameTableModel gameTableModel = GetGameTableModel(tableGID);
        if (gameTableModel != null)
        {
            return gameTableModel.GameTableSlotsContainerModel.SlotCount.Value;
        }

        return TableSlotCount.NONE;
    }

    /// <summary>
    /// Returns -1 for a GID found in neither list.
    /// </summary>
    public int GetSlotSeatOffset(string tableGID)
    {
        GameTableModel gameTableModel = GetGameTableModel(tableGID);
        if (gameTableModel != null)
        {
            return GetGameTableModel(tableGID).GameTableSlotsContainerModel.SlotSeatOffset.Value;
        }

        return -1;
    }

    public GameTableView GetGameTableView(string tableGID)
    {
        return _gameTableViews.Find(x => x.Model.TableGID.Value == tableGID);
    }

    /// <summary>
    /// Counts pending tables too. For example, 3 open plus 1 waiting gives 4, which reaches the cap
    /// of 4.
    /// </summary>
    public bool MaxTableCountReached()
    {
        int count = GameTablesModel.Tables.Count + GameTablesModel.TablesWaitingToOpen.Count;
        return count >= MAX_TABLE_COUNT;
    }

    private void OnTableConnectionOpen(TableConnection tableConnection, int tableID, string gid)
    {
        OpenGameTable(tableConnection, tableID, gid);
    }

    // User explicitly closed window
    private void OnTableConnectionClose(TableConnection tableConnection, string tableGID)
    {
        // This lookup has to run before CloseGameTable, which removes the table from the list that
        // TournamentIDFromTableGID searches.
        var tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData(TournamentIDFromTableGID(tableGID));
        if (tournamentData != null)
        {
            tournamentData.TournamentLeft = true;
        }

        CloseGameTable(tableConnection, tableGID);
    }

    /// <summary>
    /// Starts the move timer for the table and plays the turn sound in the global context. Then, if
    /// the focused table has no pending move (timer at or below 0), focus switches to the table
    /// whose timer is lowest.
    /// </summary>
    public void AddTableEvent(string tableGID, float timeToMakeMove)
    {
        MiniGameTableModel model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableGID);

        if (model != null)
        {
            model.MaxTimeToMakeMove = timeToMakeMove;
            model.TimeToMakeMove.ForceValue = timeToMakeMove;

            Singleton<SoundManager>.Instance.PlaySound(SoundName.your_turn_sound, SoundType.SFX, "CONTEXT_GLOBAL");
        }

        // Autoswitch
        if ((AutoSwitchActive == true) && (CurrentTableGID != string.Empty) && (MultitablingPreviewModel.MiniTables.Count > 0))
        {
            MiniGameTableModel model2 = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == CurrentTableGID);

            if ((model2 != null) && (model2.TimeToMakeMove.Value <= 0.0f))
            {
                SwitchToHighestPriorityTable();
            }
        }
    }

    /// <summary>
    /// Zeroing the timer drops the table from GetTablesWithEvents. A move that was not automatic
    /// then switches focus to the next waiting table, if any.
    /// </summary>
    public void TriggerTableEvent(string tableGID, bool autoAction)
    {
        MiniGameTableModel model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableGID);

        if (model != null)
        {
            model.TimeToMakeMove.ForceValue = 0;

            // Autoswitch
            if (autoAction == false)
            {
                SwitchToHighestPriorityTable();
            }
        }
    }

    /// <summary>
    /// Changes only the running timer; MaxTimeToMakeMove, sound and focus are left alone.
    /// </summary>
    public void SetTimeToMove(string tableGid, float timeToMove)
    {
        var model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableGid);
        if (model != null)
        {
            model.TimeToMakeMove.ForceValue = timeToMove;
        }
    }

    /// <summary>
    /// A null tableModel is ignored; config is read without a null check.
    /// </summary>
    public void UpdateFromGameInterfaceConfig(GameTableModel tableModel, GameInterfaceConfig config)
    {
        // Check to see if hero is on table
        if (tableModel != null)
        {
            bool heroOnTable = false;

            // The hero counts as seated when any slot ID equals our player ID.
            for (int i = 0; i < config.Slots.Length; i++)
            {
                if (config.Slots[i].ID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
                {
                    heroOnTable = true;
                    break;
                }
            }

            MiniGameTableModel model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableModel.TableGID.Value);
            if (model != null)
            {
                model.IsHeroOnTable.Value = heroOnTable;

                // Clear cards to get ready for next hand
                if (config.Players.GetSetBitCount() <= 1)
                {
                    model.HaveCards.Value = false;
                }
            }
        }
    }

    public void UpdateGameAction(GameTableModel tableModel, HandHistoryElement hhe)
    {
        // hhe must be a GameActionElement; the direct cast throws InvalidCastException otherwise.
        GameActionElement actionElement = (GameActionElement)hhe;

        // Get player slot logic
        PlayerSlotLogic slotLogic = Singleton<ConnectionManager>.Instance.GetTableConnection(tableModel.TableGID.Value).GameTableLogic.GetPlayerSlotLogic(actionElement.Seat);
        if (slotLogic != null)
        {
            // Hero fold, clear cards
            if (slotLogic.IsHeroSlot())
            {
                MiniGameTableModel model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == tableModel.TableGID.Value);
                if (model != null)
                {
                    if (actionElement.GameActionType == GameActionType.FOLD)
                    {
                        model.HaveCards.Value = false;
                    }
                }
            }
        }
    }

    // Bridge to lower level
    public GameTableLogic GetGameTableLogic(string tableGID)
    {
        // Returns null when the ConnectionManager instance is gone or has no connection for the
        // GID.
        if (Singleton<ConnectionManager>.Instance != null)
        {
            TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(tableGID);

            return tableConnection != null ? tableConnection.GameTableLogic : null;
        }

        return null;
    }
    public List<GameTableLogic> GetGameTableLogics()
    {
        // One entry per table connection, in ConnectionManager's order.
        return Singleton<ConnectionManager>.Instance.TableConnections.ConvertAll(x => x.GameTableLogic);
    }

    public TableConfig GetTableConfig(string tableGID)
    {
        return _tablesConfigList.Find(x => x.Server.GID == tableGID);
    }

    public TableConfig GetTableConfig(int tableID)
    {
        return _tablesConfigList.Find(x => x.Server.TableID == tableID);
    }

    public void AddTableConfig(TableConfig tableConfig)
    {
        TableConfig config = _tablesConfigList.Find(x => x.Server.GID == tableConfig.Server.GID);
        if (config == null)
        {
            _tablesConfigList.Add(tableConfig);
        }
    }

    public void RemoveTableConfig(TableConfig tableConfig)
    {
        _tablesConfigList.Remove(tableConfig);
    }

    /// <summary>
    /// Returns null for a GID found in neither list.
    /// </summary>
    public BitArray32 GetTableActionsButtons(string tableGID)
    {
        GameTableModel gameTable = GetGameTableModel(tableGID);
        return gameTable != null ? gameTable.TableActionButtons : null;
    }

    private bool TableExist(string gid)
    {
        GameTableModel game1 = GameTablesModel.Tables.Find(x => x.TableGID.Value == gid);
        GameTableModel game2 = GameTablesModel.TablesWaitingToOpen.Find(x => x.TableGID.Value == gid);
        return ((game1 != null) || (game2 != null));
    }

    // Handle Full table message that indicates complete set of messaegs sent for table setup (restart of app)
    private void OnFullTableDataReceived(GameTableModel gameTableModel, GameInterfaceConfig config)
    {
        // Only a model still pending is processed, so a repeated full-data message for the same
        // table does nothing.
        if (GameTablesModel.TablesWaitingToOpen.Contains(gameTableModel))
        {
            GameTablesModel.TablesWaitingToOpen.Remove(gameTableModel);

            gameTableModel.GameActionPanelContainerModel.TableGID = gameTableModel.TableGID.Value;
            gameTableModel.ChatModel.TableGID.Value = gameTableModel.TableGID.Value;
            gameTableModel.RoomChatModel.TableGID.Value = gameTableModel.TableGID.Value;
            gameTableModel.GameType.Value = (GameType)config.GameType;

            // The table joins Tables before CurrentTableGID is set below, so FindIndex in that
            // setter finds its index instead of -1.
            GameTablesModel.Tables.Add(gameTableModel);

            // Setup autorebuy
            TableConnection tableConnection = Singleton<ConnectionManager>.Instance.GetTableConnection(gameTableModel.TableGID.Value);
            // Sends the current auto rebuy and auto top-up settings and the hand strength meter
            // state to the server once the table is ready.
            tableConnection.SendAutoRebuyConfigMessage(
                Singleton<ClientSettingsService>.Instance.AutoRebuy.Value,
                Singleton<ClientSettingsService>.Instance.AutoTopUp.Value);

            tableConnection.SetHandStrengthMeter(Singleton<ClientSettingsService>.Instance.HSMActive.Value);

            // Setup mini model
            var miniGameTableModel = new MiniGameTableModel()
            {
                TableGID = gameTableModel.TableGID.Value
            };
            MultitablingPreviewModel.MiniTables.Add(miniGameTableModel);

            CurrentTableGID = gameTableModel.TableGID.Value;

            // Finds the mini model added just above.
            MiniGameTableModel model = MultitablingPreviewModel.MiniTables.Find(x => x.TableGID == gameTableModel.TableGID.Value);
            if (model != null)
            {
                model.GameType = (GameType)config.GameType;
                model.HaveCards.Value = false;
            }

            Singleton<ViewsManager>.Instance.ShowTables();
            ConnectionLoaderService.HideConnectionLoader();

            tableConnection.GameTableLogic.SetMiniGameTableModel(model);
        }
    }

    /// <summary>
    /// Does nothing when auto switch is off or no table is waiting for a move; otherwise focus goes
    /// to the first, most urgent table.
    /// </summary>
    private void SwitchToHighestPriorityTable()
    {
        List<string> orderedMiniTables = GetTablesWithEvents();

        if ((AutoSwitchActive == true) && (orderedMiniTables.Count > 0))
        {
            Singleton<ViewsManager>.Instance.ShowTables();

            CurrentTableGID = orderedMiniTables[0];
        }
    }

    /// <summary>
    /// Keeps preview tables that have time left, whose model is in either list and whose action
    /// panel is not on auto action. They are sorted by ascending time left: with timers 4.0 and
    /// 1.5, the 1.5 table comes first.
    /// </summary>
    private List<string> GetTablesWithEvents()
    {
        // Get minitables with event (waiting for action)
        List<MiniGameTableModel> sortedMiniTables =
            MultitablingPreviewModel.MiniTables.FindAll(x =>
                x.TimeToMakeMove.Value > 0 &&
                GetGameTableModel(x.TableGID) != null &&
                GetGameTableModel(x.TableGID).GameActionPanelContainerModel.IsAutoAction == false)
            .OrderBy(x => x.TimeToMakeMove.Value).ToList();

        return sortedMiniTables.ConvertAll(x => x.TableGID);
    }

    void Start()
    {
        // Keeps AutoSwitchActive equal to the client setting.
        Singleton<ClientSettingsService>.Instance.AutoSwitch.AddListener((bool value) =>
        {
            AutoSwitchActive = value;
        }, true);
    }

    private void Update()
    {
        // Only running timers are taken, so a timer already at or below 0 is neither lowered
        // further nor able to trigger another switch.
        List<MiniGameTableModel> priorityTables = MultitablingPreviewModel.MiniTables.FindAll(x => x.TimeToMakeMove.Value > 0).ToList();

        foreach (MiniGameTableModel miniModel in priorityTables)
        {
            miniModel.TimeToMakeMove.Value -= Time.deltaTime;
        }

        // A timer that crossed 0 this frame triggers a switch. For example, 0.01 left with a
        // deltaTime of 0.016 ends at -0.006.
        MiniGameTableModel model = priorityTables.Find(x => x.TimeToMakeMove.Value <= 0);
        if (model != null)
        {
            SwitchToHighestPriorityTable();
        }
    }
}

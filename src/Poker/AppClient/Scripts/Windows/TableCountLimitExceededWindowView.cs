/*
 * When too many tables are open, this window lists up to four current tables plus the table
 * waiting to open, each with a button to close it. The static service keeps a single view.
 * Requests that arrive while it is shown are queued, and HideWindow rebuilds the view from the
 * most recently queued request, or closes the window when none are left. TableToCloseComponentInfo
 * listens to a GameTableModel's observable fields and turns them into a localization key and a
 * stakes string. The view binds those to five TableToCloseComponent slots. Pressing a close button
 * disconnects that table, sends an analytics event and calls HideWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TableCountLimitExceededWindowController<TModel> : Controller<TModel> where TModel : Model
{
    /// <summary>
    /// The table ID for the analytics event is resolved from the GID after the disconnect call has
    /// run, and the event names this window as its source.
    /// </summary>
    public void LeaveTable(string tableGID)
    {
        Singleton<ConnectionManager>.Instance.DisconnectFromTable(tableGID);
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGameStop>.Instance.CreateCloseTableEvent(
            Singleton<TableManager>.Instance.TableIDFromTableGID(tableGID), "too_many_tables_window", false));
    }
}

public class TableCountLimitExceededWindowModel : Model
{
    public GameTableModel WaitingTableModel;
    public TableConnection WaitingTableConnection;
    /// <summary>
    /// Five slots: indices 0–3 hold existing or waiting tables, and index 4 holds the table that
    /// triggered the window.
    /// </summary>
    public TableToCloseComponentInfo[] TablesInfo = new TableToCloseComponentInfo[5];
}

/// <summary>
/// Display state for one row, kept current by listeners on a GameTableModel. _tournamentID stays -1
/// for cash tables, and any positive tournament ID switches the row to tournament display.
/// </summary>
public class TableToCloseComponentInfo
{
    public ObservableField<string> GameType = new ObservableField<string>();
    public ObservableField<string> Stakes = new ObservableField<string>();
    public string TableGID;
    private int _tournamentID = -1;
    private long _smallBlind;
    private long _bigBlind;
    private int _tournamentTemplateID;

    /// <summary>
    /// Each of the six listeners writes into the returned object, so GameType and Stakes change
    /// whenever the table model's matching fields do.
    /// </summary>
    public static TableToCloseComponentInfo GetTableInfo(GameTableModel gameTableModel)
    {
        var result = new TableToCloseComponentInfo();
        gameTableModel.TableGID.AddListener(result.SetTableGID);
        gameTableModel.SmallBlind.AddListener(result.SetSmallBlind);
        gameTableModel.BigBlind.AddListener(result.SetBigBlind);
        gameTableModel.GameType.AddListener(result.SetGameType);
        gameTableModel.TournamentID.AddListener(result.SetTournamentID);
        gameTableModel.TournamentTemplateID.AddListener(result.SetTournamentTemplateID);

        return result;
    }

    public void SetTableGID(string value)
    {
        TableGID = value;
    }

    /// <summary>
    /// Tournament rows ignore gameType. They show the arena type key from the template's jackpot
    /// config, or "IDS_TOURNAMENT" when no config is found, and empty stakes. Cash rows map Texas
    /// and Omaha to their keys and anything else to an empty string.
    /// </summary>
    public void SetGameType(GameType gameType)
    {
        if (_tournamentID != -1)
        {
            JackpotArenaConfig config = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(_tournamentTemplateID);
            GameType.Value = config != null ? JackpotArenaUtilities.GetArenaTypeIDSFromConfig(config) : "IDS_TOURNAMENT";
            Stakes.Value = string.Empty;
            return;
        }
        switch (gameType)
        {
            case global::GameType.POKER_TEXAS:
                GameType.Value = "IDS_TEXAS_HOLDEM_LOW";
                break;
            case global::GameType.POKER_OMAHA:
                GameType.Value = "IDS_OMAHA_LOW";
                break;
            default:
                GameType.Value = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Non-positive IDs are ignored, so a cash table keeps -1. UNDEFINED is passed only to re-run
    /// SetGameType, whose tournament branch does not read its argument.
    /// </summary>
    public void SetTournamentID(int id)
    {
        if (id <= 0)
        {
            return;
        }

        _tournamentID = id;
        SetGameType(global::GameType.UNDEFINED);
    }

    /// <summary>
    /// The arena config lookup depends on this ID, so the label is recomputed. If this ID arrives
    /// before the tournament ID, the cash branch runs with UNDEFINED and leaves GameType empty
    /// until the tournament ID arrives.
    /// </summary>
    public void SetTournamentTemplateID(int id)
    {
        if (id <= 0)
        {
            return;
        }

        _tournamentTemplateID = id;
        SetGameType(global::GameType.UNDEFINED);
    }

    public void SetSmallBlind(long value)
    {
        _smallBlind = value;
        UpdateStakes();
    }

    public void SetBigBlind(long value)
    {
        _bigBlind = value;
        UpdateStakes();
    }

    /// <summary>
    /// Example: small blind 50 and big blind 100 give FormatMoneyShort(50) + "/" +
    /// FormatMoneyShort(100). Tournament rows keep Stakes empty.
    /// </summary>
    private void UpdateStakes()
    {
        if (_tournamentID != -1)
        {
            Stakes.Value = string.Empty;
            return;
        }

        Stakes.Value = Utilities.FormatMoneyShort(_smallBlind) + "/" + Utilities.FormatMoneyShort(_bigBlind);
    }
}

/// <summary>
/// _view is non-null exactly while the window is shown; queued requests wait in
/// _waitingTableConfigList.
/// </summary>
public static class TableCountLimitExceededWindowService
{
    private static TableCountLimitExceededWindowView _view;
    private static List<WaitingTableConfig> _waitingTableConfigList = new List<WaitingTableConfig>();

    public static void ShowWindow(TableConnection connection, GameTableModel model)
    {
        if (_view == null)
        {
            _view = Singleton<WindowViewFactory>.Instance.CreateTableCountLimitExceededWindow();
            InitWindow(connection, model);
            Singleton<WindowsManager>.Instance.ShowWindow(_view);
        }
        else
        {
            _waitingTableConfigList.Add(new WaitingTableConfig(connection, model));
        }
    }

    /// <summary>
    /// The latest queued request is handled first (last in, first out) and reuses the open view
    /// with a fresh model. The window closes only when the queue is empty.
    /// </summary>
    public static void HideWindow()
    {
        if (_waitingTableConfigList.Count > 0)
        {
            var lastWaitingWindow = _waitingTableConfigList[_waitingTableConfigList.Count - 1];
            InitWindow(lastWaitingWindow.Connection, lastWaitingWindow.Model);
            _waitingTableConfigList.Remove(lastWaitingWindow);
        }
        else
        {
            Singleton<WindowsManager>.Instance.CloseWindow(_view);
            _view = null;
        }
    }

    private static void InitWindow(TableConnection connection, GameTableModel model)
    {
        var tableCountLimitExceededWindowModel = new TableCountLimitExceededWindowModel();
        tableCountLimitExceededWindowModel.WaitingTableModel = model;
        tableCountLimitExceededWindowModel.WaitingTableConnection = connection;

        // Open tables fill the slots first, up to four, and tables waiting to open fill the rest.
        // Example: with 2 open and 3 waiting, slots 0–1 get the open tables and slots 2–3 the
        // first two waiting ones. With fewer than four in total, the leftover slots stay null.
        var displayTablesCount = Mathf.Min(4, Singleton<TableManager>.Instance.GameTablesModel.Tables.Count);
        for (int i = 0; i < displayTablesCount; i++)
        {
            GameTableModel gameTableModel = Singleton<TableManager>.Instance.GameTablesModel.Tables[i];
            tableCountLimitExceededWindowModel.TablesInfo[i] = TableToCloseComponentInfo.GetTableInfo(gameTableModel);
        }

        if (displayTablesCount < 4)
        {
            var displayWaitingTablesCount = Mathf.Min(4 - displayTablesCount, Singleton<TableManager>.Instance.GameTablesModel.TablesWaitingToOpen.Count);
            for (int i = 0; i < displayWaitingTablesCount; i++)
            {
                GameTableModel gameTableModel = Singleton<TableManager>.Instance.GameTablesModel.TablesWaitingToOpen[i];
                tableCountLimitExceededWindowModel.TablesInfo[displayTablesCount + i] = TableToCloseComponentInfo.GetTableInfo(gameTableModel);
            }
        }

        // Slot 4 is always the table whose opening triggered this window.
        tableCountLimitExceededWindowModel.TablesInfo[4] = TableToCloseComponentInfo.GetTableInfo(model);
        _view.Model = tableCountLimitExceededWindowModel;
    }
}

public class WaitingTableConfig
{
    public TableConnection Connection;
    public GameTableModel Model;

    public WaitingTableConfig(TableConnection connection, GameTableModel model)
    {
        Connection = connection;
        Model = model;
    }
}

/// <summary>
/// Bind and Unbind walk all five slots, so TablesInfo[0..4] and _tablesComponents[0..4] must all be
/// set while the window is bound.
/// </summary>
public class TableCountLimitExceededWindowView : BaseWindowView<TableCountLimitExceededWindowModel, TableCountLimitExceededWindowController<TableCountLimitExceededWindowModel>>
{
    [SerializeField]
    private TableToCloseComponent[] _tablesComponents;

    protected override void Awake()
    {
        base.Awake();
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFView>.Instance.CreateWindowShownEvent("too_many_tables"));
    }

    protected override void Bind()
    {
        base.Bind();
        for (int i = 0; i <= 4; i++)
        {
            // The loop index is copied so each lambda captures its own slot instead of the shared
            // loop variable.
            var id = i;
            Model.TablesInfo[id].GameType.AddListener((value) =>
            {
                _tablesComponents[id].GameType.GetComponentInChildren<LocalizableText>().IDS = value;
            });
            Model.TablesInfo[id].Stakes.AddListener((value) =>
            {
                _tablesComponents[id].Stakes.text = value;
            });
            _tablesComponents[id].CloseTableButton.OnClick.AddListener(() =>
            {
                // TableGID is read at click time, so the latest value pushed from the table model
                // is used.
                Controller.LeaveTable(Model.TablesInfo[id].TableGID);
                TableCountLimitExceededWindowService.HideWindow();
            });
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        for (int i = 0; i <= 4; i++)
        {
            Model.TablesInfo[i].GameType.RemoveAllListeners(this);
            Model.TablesInfo[i].Stakes.RemoveAllListeners(this);
            _tablesComponents[i].CloseTableButton.OnClick.RemoveAllListeners();
        }
    }
}

public class TableToCloseComponent : MonoBehaviour
{
    public Text GameType;
    public Text Stakes;
    public GradientButtonInstantiator CloseTableButton;
}

/*
 * Play-tab actions: quick play, opening stake selection for Hold'em or Omaha, and asking the lobby
 * for arena bonus info. OpenChooseStakes fills the shared ChooseStakesModel from the tables
 * summary and saved client settings. It then raises OnGameTypeChange and shows the sub-view.
 */
using System;

public class PlayController : Controller<PlayModel>
{
    private const int MAX_TABLES = 4;

    public void QuickPlay()
    {
        StakesUtilities.OpenDefaultStakesTable();
    }

    public void PlayPrimary()
    {
        OpenChooseStakes(GameType.POKER_TEXAS);
    }

    public void PlaySecondary()
    {
        OpenChooseStakes(GameType.POKER_OMAHA);
    }

    public void RequestJackpotArenaBonusInfo()
    {
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendJackpotArenaInfoGetUserCommand();
    }

    private static void OpenChooseStakes(GameType gameType)
    {
        ChooseStakesModel model = Singleton<DashboardModelsContainer>.Instance.ChooseStakeModel;
        TablesSummaryModel summary = Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel;
        ClientSettingsService settings = Singleton<ClientSettingsService>.Instance;
        int gameNumber = Singleton<ConnectionManager>.Instance.GameNumber;
        model.GameType = gameType;
        model.StakesConfigs = summary.GetStakesConfig(gameNumber, gameType);
        model.AutoStakesConfig = summary.GetAutoStakes(gameNumber, gameType);
        // The saved table count is clamped to 1..MAX_TABLES: 0 becomes 1, and 6 becomes 4.
        model.OpenTablesCount = Math.Min(MAX_TABLES, Math.Max(1, settings.OpenTablesCount.Value));
        // Any game type other than Omaha uses the Hold'em stakes setting.
        model.Stakes = gameType == GameType.POKER_OMAHA ? settings.StakesOmaha.Value : settings.StakesHoldem.Value;
        model.AutoStakes = settings.AutoStakes.Value;
        if (model.OnGameTypeChange != null) model.OnGameTypeChange();
        Singleton<ViewsManager>.Instance.ShowChooseStakesSubView();
    }
}

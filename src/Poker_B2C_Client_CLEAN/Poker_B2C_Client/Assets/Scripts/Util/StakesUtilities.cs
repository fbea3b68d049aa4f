using System.Linq;


public static class StakesUtilities
{
    public static void OpenDefaultStakesTable(GameType gameType)
    {
        var stakesId = GetDefaultStakesId(gameType);
        var stakesConfig = DashboardModelsContainer.Instance.TablesSummaryModel.GetStakesConfig(GameNumber: ConnectionManager.Instance.GameNumber, GameType: gameType);
        if (stakesConfig.ContainsKey(stakesId)) 
        {
          var selectedStakes = stakesConfig[stakesId];
          if (selectedStakes != null)
            ConnectionManager.Instance.RequestTableConnection(tableCount: 1, stakeId: stakesId, gameType: gameType,
                buyIn: selectedStakes.MaxBuyin);
        }
    }

    public static void OpenDefaultStakesTable()
    {
        GameType gt = GetGameType();
        OpenDefaultStakesTable(gt);
    }

    private static int GetDefaultStakesId(GameType gameType)
    {
        var stakesId = int.MaxValue;

        if (ClientSettingsService.Instance.AutoStakes.Value)
        {
            stakesId = GetAutoStakeID(gameType);
        }
        else
        {
            stakesId = gameType == GameType.POKER_OMAHA
                ? ClientSettingsService.Instance.StakesOmaha.Value
                : ClientSettingsService.Instance.StakesHoldem.Value;
        }

        if (stakesId == 0)
        {
            stakesId = GetStakeIdForMinStakes(gameType);
        }

        return stakesId;
    }

    private static int GetAutoStakeID(GameType gameType)
    {
        var autoStakes = DashboardModelsContainer.Instance.TablesSummaryModel.GetAutoStakes(GameNumber: ConnectionManager.Instance.GameNumber, GameType: gameType);
        if (autoStakes.ContainsKey(1))
        {
            return autoStakes[1];
        }

        return GetStakeIdForMinStakes(gameType);
    }

    private static GameType GetGameType()
    {
        int gid = ConnectionManager.Instance.GameNumber;
        return gid == 3001 ? GameType.POKER_TEXAS : GameType.POKER_OMAHA;
    }

    private static int GetStakeIdForMinStakes(GameType gameType)
    {
        var stakes = DashboardModelsContainer.Instance.TablesSummaryModel.GetStakesConfig(GameNumber: ConnectionManager.Instance.GameNumber, GameType: gameType);
        return stakes.OrderBy(x => x.Value.MaxBuyin).First().Value.StakesID;
    }
}

/// <summary>
/// Drives the stakes picker through ChooseStakesModel. It keeps Bankroll in step with the player's
/// gamechips and reloads stake and auto-stake configs from TablesSummaryModel for the current game
/// number and type. Each reload raises the matching model callback so the view can redraw. Play
/// either requests table connections or opens the shop, and afterwards writes the chosen settings
/// to ClientSettingsService.
/// </summary>
public class ChooseStakesController : Controller<ChooseStakesModel>
{
    public void Play(ChooseStakesChartMobileController chooseStakesChart)
    {
        // A stake id missing from StakesConfigs does nothing, not even closing the scroll snap.
        if (Model.StakesConfigs.ContainsKey(chooseStakesChart.CurrentStakeID.Value))
        {
            // The player must hold 40 big blinds per table. For example, big blind 100 with 2
            // tables needs 8000.
            bool canAfford = Model.StakesConfigs[chooseStakesChart.CurrentStakeID.Value].BigBlind * 40 * Model.OpenTablesCount <= Model.Bankroll;
            if (canAfford)
            {
                TableStakeConfig tableStakeConfig = Model.StakesConfigs[chooseStakesChart.CurrentStakeID.Value];
                // Each table's buy-in is capped both by the stake's MaxBuyin and by an even share
                // of the bankroll. For example, 10000 over 2 tables with MaxBuyin 4000 gives 4000.
                long bankrollPerTable = Model.Bankroll / Model.OpenTablesCount;
                long maxBuyin = 0L;
                if (tableStakeConfig != null)
                {
                    maxBuyin = ((tableStakeConfig.MaxBuyin > bankrollPerTable) ? bankrollPerTable : tableStakeConfig.MaxBuyin);
                }
                Singleton<ConnectionManager>.Instance.RequestTableConnection(Model.OpenTablesCount, tableStakeConfig.StakesID, Model.GameType, maxBuyin);
                Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateStakesChosenEvent(Model.AutoStakes, Model.OpenTablesCount, Model.GameType, tableStakeConfig.SmallBlind));

            }
            else
            {
                Singleton<ViewsManager>.Instance.ShowShopView("choose_stakes", ShopModel.ShopCategory.SPECIAL_OFFER);
            }
            // Runs after both outcomes, so the settings are saved even when the shop opened.
            Singleton<ViewsManager>.Instance.CloseScrollSnapOnTable();
            UpdateStakesSettings();
        }
    }

    public void UpdateStakesSettings()
    {
        Singleton<ClientSettingsService>.Instance.OpenTablesCount.Value = Model.OpenTablesCount;
        Singleton<ClientSettingsService>.Instance.AutoStakes.Value = Model.AutoStakes;
        // Omaha keeps its own stakes setting, and every other game type shares the hold'em one.
        if (Model.GameType == GameType.POKER_OMAHA)
        {
            Singleton<ClientSettingsService>.Instance.StakesOmaha.Value = Model.Stakes;
        }
        else
        {
            Singleton<ClientSettingsService>.Instance.StakesHoldem.Value = Model.Stakes;
        }
    }

    protected override void Bind()
    {
        base.Bind();
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(OnPlayerMoneyValueChange, true);
        Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges += StakesConfigChanges;
        Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnAutoStakesConfigChanges += AutoStakesConfigChanges;
    }

    protected override void Unbind()
    {
        base.Unbind();
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(OnPlayerMoneyValueChange);
        Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges -= StakesConfigChanges;
        Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnAutoStakesConfigChanges -= AutoStakesConfigChanges;
    }

    private void OnPlayerMoneyValueChange(long gamechips)
    {
        Model.Bankroll = gamechips;
    }

    private void StakesConfigChanges()
    {
        Model.StakesConfigs = Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.GetStakesConfig(Singleton<ConnectionManager>.Instance.GameNumber, Model.GameType);
        if (Model.OnStakesConfigChange != null)
        {
            Model.OnStakesConfigChange();
        }
    }

    private void AutoStakesConfigChanges()
    {
        Model.AutoStakesConfig = Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.GetAutoStakes(Singleton<ConnectionManager>.Instance.GameNumber, Model.GameType);
        if (Model.OnAutoStakesConfigChange != null)
        {
            Model.OnAutoStakesConfigChange();
        }
    }
}

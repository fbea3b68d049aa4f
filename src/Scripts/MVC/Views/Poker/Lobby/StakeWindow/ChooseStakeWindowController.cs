/// <summary>
/// Forwards the stake window's actions. Starting a game requests table connections with the chosen
/// count, stake, game type and buy-in, and the shop opens tagged "choose_stake_window". Settings
/// are saved to the client settings service; the stake goes to the Omaha slot for Omaha and to the
/// Hold'em slot for every other game type.
/// </summary>
class ChooseStakeWindowController<TModel> : Controller<TModel> where TModel : Model
{
    public void OnStartGameClick(int tableCount, int stakeId, GameType gameType, long buyIn)
    {
        Singleton<ConnectionManager>.Instance.RequestTableConnection(tableCount, stakeId, gameType, buyIn);
    }

    public void OpenGamechipsShop()
    {
        Singleton<ViewsManager>.Instance.ShowGamechipsShop("choose_stake_window");
    }

    public void SetChooseStakesSettings(int openTablesCount, bool autoStakes, GameType gameType, int stake)
    {
        Singleton<ClientSettingsService>.Instance.OpenTablesCount.Value = openTablesCount;
        Singleton<ClientSettingsService>.Instance.AutoStakes.Value = autoStakes;

        if (gameType == GameType.POKER_OMAHA)
        {
            Singleton<ClientSettingsService>.Instance.StakesOmaha.Value = stake;
        }
        else
        {
            Singleton<ClientSettingsService>.Instance.StakesHoldem.Value = stake;
        }
    }
}

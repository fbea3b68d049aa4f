/*
 * Holds the stakes picker's state: game type, stake and auto-stake configs, table count, chosen
 * stake, auto flag, bankroll and change callbacks.
 */
using System;
using System.Collections.Generic;

public class ChooseStakesModel : Model
{
    public GameType GameType;

    public Dictionary<int, TableStakeConfig> StakesConfigs;

    public Dictionary<int, int> AutoStakesConfig;

    public int OpenTablesCount;

    public int Stakes;

    public bool AutoStakes;

    public long Bankroll;

    public Action OnGameTypeChange;

    public Action OnStakesConfigChange;

    public Action OnAutoStakesConfigChange;
}

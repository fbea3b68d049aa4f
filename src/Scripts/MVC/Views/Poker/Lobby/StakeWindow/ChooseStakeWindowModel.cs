/*
 * Holds what the stake window reads: stake configs and auto-stake mapping keyed by int, the
 * bankroll and the saved choices.
 */
using System.Collections.Generic;

public class ChooseStakeWindowModel : Model
{
    public Dictionary<int, TableStakeConfig> StakesConfigs;

    public Dictionary<int, int> AutoStakesConfig;

    public long Bankroll;

    public GameType GameType;

    public bool AutoStakes;

    public int OpenTablesCount;

    public int StakesHoldem;

    public int StakesOmaha;
}

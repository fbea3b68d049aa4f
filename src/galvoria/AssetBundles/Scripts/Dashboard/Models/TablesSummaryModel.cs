/*
 * Holds stake configs and auto-stake maps for regular and Omaha games, each with a change
 * callback, and selects a map by game number and type.
 */
using System;
using System.Collections.Generic;

public class TablesSummaryModel : Model
{
    public Dictionary<int, TableStakeConfig> StakesConfigs = new Dictionary<int, TableStakeConfig>();
    public Dictionary<int, TableStakeConfig> OmahaStakesConfigs = new Dictionary<int, TableStakeConfig>();
    public Action OnStakesConfigChanges;

    public Dictionary<int, int> AutoStakes = new Dictionary<int, int>();
    public Dictionary<int, int> OmahaAutoStakes = new Dictionary<int, int>();
    public Action OnAutoStakesConfigChanges;

    /// <summary>
    /// Only game number 3000 with POKER_OMAHA returns the Omaha map; every other combination
    /// returns StakesConfigs. The live dictionary is returned, not a copy.
    /// </summary>
    public Dictionary<int, TableStakeConfig> GetStakesConfig(int GameNumber, GameType GameType = GameType.UNDEFINED)
    {
        switch (GameNumber)
        {
            case 3000:
                return GameType == GameType.POKER_OMAHA ? OmahaStakesConfigs : StakesConfigs;
            case 3001:
                return StakesConfigs;
            default:
                return StakesConfigs;
        }
    }
    
    /// <summary>
    /// Uses the same selection as GetStakesConfig: Omaha auto stakes are returned only for 3000
    /// with POKER_OMAHA.
    /// </summary>
    public Dictionary<int, int> GetAutoStakes(int GameNumber, GameType GameType = GameType.UNDEFINED)
    {
        switch (GameNumber)
        {
            case 3000:
                return GameType == GameType.POKER_OMAHA ? OmahaAutoStakes : AutoStakes;
            case 3001:
                return AutoStakes;
            default:
                return AutoStakes;
        }
    }
}

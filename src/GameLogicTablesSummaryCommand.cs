/*
 * Loads per-stake table summaries for the cash and cash_omaha lists into TablesSummaryModel's two
 * stake config dictionaries. It raises OnStakesConfigChanges once, after both have been filled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class GameLogicTablesSummaryCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        PlaymodesTableSummary summary = JsonConvert.DeserializeObject<PlaymodesTableSummary>(payload);
        ParseSummaryArray(summary.cash, Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.StakesConfigs);
        ParseSummaryArray(summary.cash_omaha, Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OmahaStakesConfigs);
        if (Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges != null)
        {
            Singleton<DashboardModelsContainer>.Instance.TablesSummaryModel.OnStakesConfigChanges.Invoke();
        }
    }

    private static void ParseSummaryArray(SummaryArray[] tablesSummary, Dictionary<int, TableStakeConfig> dictionary)
    {
        // A null array, such as a play mode absent from the payload, leaves that dictionary
        // untouched.
        if (tablesSummary != null)
        {
            foreach (SummaryArray summaryArray in tablesSummary)
            {
                // Only summaries for six-seat tables are stored; other table sizes are skipped.
                if (summaryArray.table_size == 6)
                {
                    foreach (TableSummary tableSummary in summaryArray.summary)
                    {
                        TableStakeConfig config = new TableStakeConfig();
                        config.SmallBlind = tableSummary.sb;
                        config.BigBlind = tableSummary.lb;
                        config.PlayersCount = tableSummary.players_count;
                        config.StakesID = tableSummary.stakes_id;
                        // Category is matched to a StakeGroup name ignoring case, so a category
                        // that differs only in letter case still parses. An unrecognised or null
                        // category throws and stops the parse.
                        config.StakeGroup = (StakeGroup)Enum.Parse(typeof(StakeGroup), tableSummary.category, true);
                        // Entries are written by stakes_id without clearing the dictionary first,
                        // so stakes absent from this payload keep their earlier config.
                        dictionary[tableSummary.stakes_id] = config;
                    }
                }
            }
        }
    }

    private class PlaymodesTableSummary
    {
        public SummaryArray[] cash;
        public SummaryArray[] cash_omaha;
        public SummaryArray[] fast;
    }

    private class SummaryArray
    {
        public TableSummary[] summary;
        public int table_size;
    }

    private class TableSummary
    {
        public long ante;
        public string betting;
        public int empty_tables;
        public int full_tables;
        public long lb;
        public int not_full_not_empty_tables;
        public int players_count;
        public long sb;
        public int stakes_id;
        public string category;
    }
}

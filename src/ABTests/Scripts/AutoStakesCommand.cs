/*
 * Reads the automatic stake choices for cash tables from a JSON payload. It writes them into two
 * dictionaries on the tables summary model, one for standard games and one for Omaha. Once both
 * are filled, it raises the config-changed callback, if one is set.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;


public static class GameLogicAutoStakesCommand
{
	public static void Execute(Connection connection, string command, string payload)
	{
		AutoStakesSummary summary = JsonConvert.DeserializeObject<AutoStakesSummary>(payload);

		ParseSummaryArray(summary.cash, DashboardModelsContainer.Instance.TablesSummaryModel.AutoStakes);
		ParseSummaryArray(summary.cash_omaha, DashboardModelsContainer.Instance.TablesSummaryModel.OmahaAutoStakes);

		// Raised once, after both dictionaries are updated, so a listener sees the standard and
		// Omaha entries together.
		if (DashboardModelsContainer.Instance.TablesSummaryModel.OnAutoStakesConfigChanges != null)
		{
			DashboardModelsContainer.Instance.TablesSummaryModel.OnAutoStakesConfigChanges();
		}
	}

	private static void ParseSummaryArray(AutoStakes[] stakesSummary, Dictionary<int, int> dictionary)
	{
		// A missing array in the JSON leaves that dictionary exactly as it was.
		if (stakesSummary == null)
		{
			return;
		}

		foreach (AutoStakes autoStake in stakesSummary)
		{
			// Entries are merged into the dictionary, not replacing it: keys absent from the
			// payload keep their old stake. For a duplicate tables_count the last entry wins, e.g.
			// [{2,5},{2,7}] leaves 2 → 7.
			dictionary[autoStake.tables_count] = autoStake.stakes_id;
		}
	}

	class AutoStakesSummary
	{
		public AutoStakes[] cash;
		public AutoStakes[] cash_omaha;
	}

	class AutoStakes
	{
		public int tables_count;
		public int stakes_id;
		public long lb;
		public long sb;
	}
}

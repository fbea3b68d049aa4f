/*
 * Plain data for one jackpot arena round and for a bonus ready timestamp, read by the dashboard
 * cards and panels.
 */
using System.Collections.Generic;

public class JackpotArenaBonusConfig
{
	public long					BonusReadyTimestamp;
}

public class JackpotArenaConfig
{
	public int					Round;
	public string				ArenaType;
	public string				BuyinType;
	public long					BuyinValue;
	public List<long>			Prizes;
	public int					TemplateId;
	public bool					IsActive;
	public long					StartingTimestamp;
	public long					ClosingTimestamp;
	
	public long GetMaxPrize()
	{
		// Sorts Prizes in place, ascending, and returns the last entry; e.g. {500, 2000, 1000}
		// becomes {500, 1000, 2000} and gives 2000.
		Prizes.Sort();
		
		return Prizes[Prizes.Count - 1];
	}
}

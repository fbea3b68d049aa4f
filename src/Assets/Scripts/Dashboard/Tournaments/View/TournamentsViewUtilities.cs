/*
 * Builds the item lists shown in the tournaments dashboard from the tournaments held by
 * TournamentsManager. Every public entry point first keeps only tournaments that pass
 * CanShowInTournaments, then filters by kind and wraps each result in a
 * TournamentsViewListItemModel. Sort always orders promoted tournaments first and special ones
 * second. Within those groups it breaks ties with one of the private comparers. The promoted list
 * fills a requested minimum by falling back through several categories in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Utility class

public static class TournamentsViewUtilities
{
	public static List<TournamentsViewListItemModel> GetTournaments(TournamentsFilterType filterType)
	{
		List<TournamentData> tournaments = TournamentsManager.Instance.GetTournaments().FindAll((TournamentData x) => x.CanShowInTournaments());
		// Events are ordered by start time; every other filter is ordered by name.
		TournamentsSortType tournamentsSortType = ((filterType != TournamentsFilterType.EVENTS) ? TournamentsSortType.NAME : TournamentsSortType.TOURNAMENT_START);
		if (filterType == TournamentsFilterType.EVENTS)
		{
			tournaments = tournaments.FindAll((TournamentData x) => x.IsEvent());
		}
		else if (filterType == TournamentsFilterType.SIT_AND_GO)
		{
			tournaments = tournaments.FindAll((TournamentData x) => x.IsSitAndGo() && !x.IsJackpotArena());
		}
		// A filter other than EVENTS or SIT_AND_GO keeps every showable tournament.
		return Sort(tournaments.ConvertAll((TournamentData x) => new TournamentsViewListItemModel(x)), tournamentsSortType);
	}

	public static List<TournamentsViewListItemModel> GetPromotedOrSpecialTournaments(int minimum)
	{
		List<TournamentData> tournaments = TournamentsManager.Instance.GetTournaments().FindAll((TournamentData x) => x.CanShowInTournaments());
		// Promoted tournaments come first, earliest start first.
		List<TournamentData> list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(tournaments.FindAll(IsPromotedTournament), (TournamentData x) => x.TournamentStart));
		// Once enough promoted tournaments exist, all of them are returned, not trimmed to
		// minimum.
		if (list.Count >= minimum)
		{
			return list.ConvertAll((TournamentData x) => new TournamentsViewListItemModel(x));
		}
		// Except removes tournaments already picked, so a later category cannot add the same
		// tournament twice.
		tournaments = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(tournaments, list));
		list.AddRange(System.Linq.Enumerable.OrderBy(tournaments.FindAll(IsSpecialTournament), (TournamentData x) => x.TournamentStart));
		if (list.Count < minimum)
		{
			tournaments = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(tournaments, list));
			list.AddRange(System.Linq.Enumerable.OrderBy(tournaments.FindAll(IsSpecialTournament), (TournamentData x) => x.TournamentStart));
			if (list.Count < minimum)
			{
				tournaments = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(tournaments, list));
				// Only events that have not started yet are used as the next fallback.
				long timestampNow = TimeUtils.GetTimestampNow();
				list.AddRange(System.Linq.Enumerable.OrderBy(tournaments.FindAll((TournamentData x) => x.IsEvent() && x.TournamentStart > timestampNow), (TournamentData x) => x.TournamentStart));
				if (list.Count < minimum)
				{
					tournaments = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(tournaments, list));
					// Sit-and-go tournaments are ranked fullest first, for example 8 of 9 seats
					// (0.89) before 3 of 6 (0.5); the casts to float keep the ratio from being
					// truncated by integer division.
					list.AddRange(System.Linq.Enumerable.OrderByDescending(tournaments.FindAll((TournamentData x) => x.IsSitAndGo() && !x.IsJackpotArena()), (TournamentData x) => (float)x.PlayersSigned / (float)x.PlayersMax));
				}
			}
		}
		// Take caps the combined list at minimum, so the last category added may be cut part way.
		return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Take(list, minimum)).ConvertAll((TournamentData x) => new TournamentsViewListItemModel(x));
	}

	private static bool IsPromotedTournament(TournamentData tournamentData)
	{
		return tournamentData.IsPromoted;
	}

	private static bool IsSpecialTournament(TournamentData tournamentData)
	{
		// Any one of the three markers is enough for a tournament to count as special.
		return tournamentData.SpecialType != SpecialTournamentType.NONE || tournamentData.TournamentModeType == TournamentModeType.SPECIAL || tournamentData.IsSpecial;
	}

	private static List<TournamentsViewListItemModel> Sort(List<TournamentsViewListItemModel> tournaments, TournamentsSortType sortType)
	{
		// The type comparer is the primary key, and ThenBy only orders items that it treats as
		// equal.
		IOrderedEnumerable<TournamentsViewListItemModel> source = System.Linq.Enumerable.OrderBy(tournaments, (TournamentsViewListItemModel x) => x, new TournamentTypeComparer());
		return sortType switch
		{
			TournamentsSortType.NAME => System.Linq.Enumerable.ToList(System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.ThenBy(source, (TournamentsViewListItemModel x) => x, new NameComparer()), (TournamentsViewListItemModel x) => x, new TournamentStartComparer())), 
			TournamentsSortType.BUYIN => System.Linq.Enumerable.ToList(System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.ThenBy(source, (TournamentsViewListItemModel x) => x, new BuyInComparer()), (TournamentsViewListItemModel x) => x, new TournamentStartComparer())), 
			TournamentsSortType.TOURNAMENT_START => System.Linq.Enumerable.ToList(System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.ThenBy(source, (TournamentsViewListItemModel x) => x, new TournamentStartComparer()), (TournamentsViewListItemModel x) => x, new BuyInComparer())), 
			_ => System.Linq.Enumerable.ToList(source), 
		};
	}

	public static bool IsTournamentCorrect(TournamentData tournamentData)
	{
		// Returns true only when the template ID has no jackpot arena configuration.
		return DashboardModelsContainer.Instance.JackpotArenaModel.GetJackpotArenaConfig(tournamentData.TemplateID) == null;
	}

	public static List<TournamentsViewListItemModel> GetSatellitesForTournament(int tournamentId)
	{
		List<TournamentsViewListItemModel> list = new List<TournamentsViewListItemModel>();
		// A non-positive ID or an unknown tournament yields an empty list, which still goes
		// through Sort.
		if (tournamentId > 0)
		{
			TournamentData tournamentData = TournamentsManager.Instance.GetTournamentData(tournamentId);
			if (tournamentData != null)
			{
				List<TournamentData> satellitesForTournament = TournamentsManager.Instance.GetSatellitesForTournament(tournamentData.TournamentID);
				list.AddRange(satellitesForTournament.FindAll((TournamentData x) => x.CanShowInTournaments() && IsTournamentCorrect(x)).ConvertAll((TournamentData x) => new TournamentsViewListItemModel(x)));
			}
		}
		return Sort(list, TournamentsSortType.TOURNAMENT_START);
	}

	/// <summary>
	/// Ranks promoted before non-promoted, then special before non-special, and returns 0 otherwise
	/// so later keys decide.
	/// </summary>
	private class TournamentTypeComparer : IComparer<TournamentsViewListItemModel>
	{
		public int Compare(TournamentsViewListItemModel x, TournamentsViewListItemModel y)
		{
			bool xPromoted = IsPromotedTournament(x.TournamentData);
			bool yPromoted = IsPromotedTournament(y.TournamentData);
			if (xPromoted && !yPromoted)
			{
				return -1;
			}
			if (yPromoted && !xPromoted)
			{
				return 1;
			}
			bool xSpecial = IsSpecialTournament(x.TournamentData);
			bool ySpecial = IsSpecialTournament(y.TournamentData);
			if (xSpecial && !ySpecial)
			{
				return -1;
			}
			if (ySpecial && !xSpecial)
			{
				return 1;
			}
			return 0;
		}
	}

	private class NameComparer : IComparer<TournamentsViewListItemModel>
	{
		public int Compare(TournamentsViewListItemModel x, TournamentsViewListItemModel y)
		{
			return string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);
		}
	}

	private class TournamentStartComparer : IComparer<TournamentsViewListItemModel>
	{
		public int Compare(TournamentsViewListItemModel x, TournamentsViewListItemModel y)
		{
			// Among sit-and-go items, fewer open seats sort first: 7 of 9 signed (2 open) comes
			// before 2 of 6 (4 open).
			if (x.IsSitAndGo() && y.IsSitAndGo())
			{
				return (x.PlayersMax - x.PlayersSigned).CompareTo(y.PlayersMax - y.PlayersSigned);
			}
			if (!x.IsSitAndGo() && !y.IsSitAndGo())
			{
				return x.TournamentStart.CompareTo(y.TournamentStart);
			}
			// Mixed pairs always put the sit-and-go item ahead of the scheduled one.
			return x.IsSitAndGo() ? -1 : 1;
		}
	}

	private class BuyInComparer : IComparer<TournamentsViewListItemModel>
	{
		public int Compare(TournamentsViewListItemModel x, TournamentsViewListItemModel y)
		{
			// Equal buy-ins fall back to the rebuy amount.
			return (x.BuyIn != y.BuyIn) ? x.BuyIn.CompareTo(y.BuyIn) : x.Rebuy.CompareTo(y.Rebuy);
		}
	}
}

/*
 * Fills a jackpot-arena dashboard card with its round's data and sets the play button to show
 * either a ticket or a buy-in price. UpdateCardData is called by the base card during its flip
 * animation. It writes the top prize, stores the buy-in and refreshes the button. The base card's
 * UpdateBonusPoints calls the two source overrides here: one reads the jackpot-arena grind points
 * array, the other reads VIP points from the tournament behind the second template ID.
 */
using UnityEngine;

public class ArenaCard: JackpotArenaDashboardCard
{
	[SerializeField] private Sprite				_goldSprite;
	[SerializeField] private Sprite				_goldTicketSprite;
	[SerializeField] private Sprite				_silverTicketSprite;
	[SerializeField] private Sprite				_bronzeTicketSprite;
	[SerializeField] private Sprite				_disabledTicketSprite;
	
	/// <summary>
	/// Buy-in of the current round, kept so UpdateCost can show it whenever no ticket is held.
	/// </summary>
	private long								_cost;

	protected override void UpdateCardData(JackpotArenaConfig jackpotArenaConfigRound)
	{
		base.UpdateCardData(jackpotArenaConfigRound);

		_prize.text							= Utilities.FormatMoneyDelimiter(jackpotArenaConfigRound.GetMaxPrize(), "undefined");
		_cost								= jackpotArenaConfigRound.BuyinValue;
		UpdateCost();
		UpdateArenaCardPlayButton();
	}

	protected override long[] GetBonusPointsSource()
	{
		return Singleton<GrindManager>.Instance.ArenaGrindModifiers.Value != null ? Singleton<GrindManager>.Instance.ArenaGrindModifiers.Value.points_per_jackpot_arena : null;
	}

	protected override long GetVipBonusPointsSource()
	{
		var templateIDList				= Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetTemplateIDList(_currentArenaType);

		// Only the second template ID is read; with fewer than two IDs the base value 0 is used.
		if (templateIDList.Count >= 2)
		{
			var tournamentData			= Singleton<TournamentsManager>.Instance.GetTournamentDataByTemplateId(templateIDList[1]);
			
			if (tournamentData != null && tournamentData.PrizesList != null && tournamentData.PrizesList.Length > 0)
			{
				var prizes				= tournamentData.PrizesList[0];

				// PrizeType and PrizeValue are read as parallel arrays of the first prize tier,
				// and the value at the first ETP_VIP_POINTS entry is returned; e.g. types {other,
				// ETP_VIP_POINTS} with values {5000, 40} give 40.
				for (var idx = 0; idx < prizes.PrizeType.Length; ++idx)
				{
					if (prizes.PrizeType[idx] == TournamentPrizeType.ETP_VIP_POINTS)
					{
						return prizes.PrizeValue[idx];
					}
				}
			}
		}

		return base.GetVipBonusPointsSource();
	}

	protected override void PlayClick()
	{
		base.PlayClick();
	}

	/// <summary>
	/// Public so callers can refresh the button after the ticket count changes; both the normal and
	/// the disabled icon follow whether a ticket of the current arena type is held.
	/// </summary>
	public void UpdateArenaCardPlayButton()
	{
		UpdateCost();
		
		var isTicketAvailable			= IsTicketAvailable();
		_playButton.Icon				= isTicketAvailable ? GetTicketIcon() : _goldSprite;
		_playButton.SetDisabledIcon(isTicketAvailable ? _disabledTicketSprite : _goldSprite);
	}

	private Sprite GetTicketIcon()
	{
		switch (_currentArenaType)
		{
			// "bronze" and "silver" get their own ticket sprite; every other type, including an
			// empty one, falls back to the gold ticket.
			case "bronze"						: return _bronzeTicketSprite;
			case "silver"						: return _silverTicketSprite;
			default								: return _goldTicketSprite;
		}
	}

	private bool IsTicketAvailable()
	{
		return JackpotArenaUtilities.GetTicketCount(_currentArenaType) > 0;
	}

	private void UpdateCost()
	{
		// With at least one ticket the left panel shows 1 in place of the buy-in; e.g. no tickets
		// and a buy-in of 25000 shows the formatted 25000.
		_playButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(IsTicketAvailable() ? 1 : _cost, "undefined"));
	}
}

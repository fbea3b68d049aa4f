/*
 * A dashboard card variant that shows the first entry of its round's prize list and always the
 * buy-in price. It dims itself whenever the player holds a ticket for the current arena type.
 * UpdateCardData activates the card, fills prize, cost and ticket image, then calls
 * DeactivateCardIfTicket. That call goes through the base IsTicketGame setter to fade and lock the
 * card. Bonus points come from the preliminary grind array and from the tournament of the first
 * template ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class EliminationsCard: JackpotArenaDashboardCard
{
	[SerializeField] private						Image				_ticket;
	[SerializeField] private						Sprite				_goldenTicket;
	[SerializeField] private						Sprite				_silverTicket;
	[SerializeField] private						Sprite				_bronzeTicket;

	public void DeactivateCardIfTicket()
	{
		// Setting the property rather than the field makes the base class call ActivateCard, so a
		// held ticket fades the card to 0.4 alpha and locks play.
		IsTicketGame = JackpotArenaUtilities.GetTicketCount(_currentArenaType) > 0;
	}

	protected override long[] GetBonusPointsSource()
	{
		return Singleton<GrindManager>.Instance.ArenaGrindModifiers.Value != null ? Singleton<GrindManager>.Instance.ArenaGrindModifiers.Value.points_per_arena_preliminary : null;
	}

	protected override long GetVipBonusPointsSource()
	{
		var templateIDList				= Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetTemplateIDList(_currentArenaType);

		// The list must hold at least two IDs even though only the first is read; otherwise the
		// base 0 is used.
		if (templateIDList.Count >= 2)
		{
			var tournamentData			= Singleton<TournamentsManager>.Instance.GetTournamentDataByTemplateId(templateIDList[0]);

			if (tournamentData != null && tournamentData.PrizesList != null && tournamentData.PrizesList.Length > 0)
			{
				var prizes				= tournamentData.PrizesList[0];

				for(var idx = 0; idx < prizes.PrizeType.Length; ++idx)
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

	protected override void UpdateCardData(JackpotArenaConfig jackpotArenaConfigRound)
	{
		base.UpdateCardData(jackpotArenaConfigRound);
		gameObject.SetActive(true);
		// Prizes[0] is shown in stored order, unlike GetMaxPrize, which sorts; an empty list
		// throws here.
		var maxPrize					= jackpotArenaConfigRound.Prizes[0];
		_prize.text						= Utilities.FormatMoneyDelimiter(maxPrize,"undefined");
		var cost						= jackpotArenaConfigRound.BuyinValue;
		_playButton.SetLeftPanelIDS(Utilities.FormatMoneyDelimiter(cost,"undefined"));
		_ticket.sprite					= GetTicketSprite();
		DeactivateCardIfTicket();
	}

	private Sprite GetTicketSprite()
	{
		// Only "golden" maps to the golden ticket and "silver" to silver; any other type gets
		// bronze.
		switch (_currentArenaType)
		{
			case "golden"							: return _goldenTicket;
			case "silver"							: return _silverTicket;
			default									: return _bronzeTicket;
		}
	}
}

/*
 * Shared helpers for jackpot arenas. Text keys and ticket counts are chosen by the arena type's
 * position in JackpotArenaTypes, so the order of that list matters. The helpers also compute the
 * time left to a free ticket and check the open window. PlayArena either shows an out-of-money
 * window or sends an analytics event and a lobby join command.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class JackpotArenaUtilities
{
	public static string GetArenaTypeIDSFromType(string arenaType) //Vystupovat bude kluc na text
	{
		// Positions 0–2 map to specific keys; any other position, including -1 for an unknown
		// type, gives the generic key.
		switch (Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(arenaType))
		{
			case 0:
				return "IDS_BRONZE_ARENA";
			case 1:
				return "IDS_SILVER_ARENA";
			case 2:
				return "IDS_GOLDEN_ARENA";
			default:
				return "IDS_JACKPOT_ARENA";
		}
	}

	public static string GetArenaDashboardIDSFromType(string arenaType) //Vystupovat bude kluc na text
	{
		switch (Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(arenaType))
		{
			case 0:
				return "IDS_MOBILE_BRONZE_ARENA";
			case 1:
				return "IDS_MOBILE_SILVER_ARENA";
			case 2:
				return "IDS_MOBILE_GOLDEN_ARENA";
			default:
				return "IDS_MOBILE_JACKPOT_ARENA";
		}
	}

	public static string GetArenaTypeIDSFromConfig(JackpotArenaConfig config) //Vystupovat bude kluc na text
	{
		return GetArenaTypeIDSFromType(config.ArenaType);
	}

	internal static long GetTimeLeftToFreeTicket(string arenaType)
	{
		// The indexer needs a bonus entry for the type. The result is the stored limit minus now,
		// e.g. 1000 − 940 = 60, and it goes negative once the limit has passed.
		long freeTicketTimeLimit = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaBonusTypeConfig[arenaType];
		long currentTime = TimeUtils.GetTimestampNow();

		return freeTicketTimeLimit - currentTime;
	}
	
	public static int GetTicketCount(string arenaType)
	{
		int ticket;
		
		// Uses the same position mapping as the text keys; unknown types report 0 tickets.
		switch (Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(arenaType))
		{
			case 0:
				ticket = Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.BronzeArenaTickets.Value;
				break;
			case 1:
				ticket = Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.SilverArenaTickets.Value;
				break;
			case 2:
				ticket = Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.GoldenArenaTickets.Value;
				break;
			default:
				ticket = 0;
				break;
		}

		return ticket;
	}

	public static bool CheckIfClosePanel(long startingTimestamp, long closingTimestamp)
	{
		long currentTimestamp = TimeUtils.GetTimestampNow();
		// True only when start ≤ now < close; e.g. with start 100 and close 200, now 150 gives
		// true and now 200 gives false.
		if (closingTimestamp > currentTimestamp)
		{
			if (currentTimestamp >= startingTimestamp)
			{
				return true;
			}
		}

		return false;
	}


	public static int PlayArena(string arenaType, bool freeEntry, bool elimination, bool isTicketGame, bool isFreeTicketAvailable, string source, bool fromTutorial = false)
	{
		List<JackpotArenaConfig> arenaConfigs;
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig.TryGetValue(arenaType, out arenaConfigs);

		// Index 0 is the elimination entry and index 1 is the arena entry.
		JackpotArenaConfig arenaConfig = arenaConfigs[elimination ? 0 : 1];
		// Free entry replaces the buy-in type, so the balance check below can never match.
		string buyInType = freeEntry ? "free" : arenaConfig.BuyinType;
		long buyInValue = arenaConfig.BuyinValue;
		int templateID = arenaConfig.TemplateId;

		// Ticket games skip the check. "gc" compares game chips, "gift_points" compares gold, and
		// any other type passes; e.g. a 500 gc buy-in with 300 chips opens the out-of-money
		// window.
		if (!isTicketGame &&
			(buyInType == "gc" && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value < buyInValue ||
			buyInType == "gift_points" && Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.Value < buyInValue))
		{
			// Only "gc" or "gift_points" can reach this point, so every other case uses the gold
			// message.
			string messageKey = buyInType == "gc" ? "IDS_MORE_GC_WINDOW" : "IDS_MOREGOLD_HEADER_RUNNING";

			Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateArenaOutOfMoneyWindow(LocalizationManager.GetText(messageKey, buyInValue), true, templateID, true));

			Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.ForceValue = true;
		}
		else
		{
			// The free-entry and free-ticket flags are reported as true only for the bronze type.
			Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGamePreparation>.Instance.CreateJackpotArenaEvent(arenaConfig,
				arenaType == "bronze" && freeEntry,
				arenaType == "bronze" && isFreeTicketAvailable,
				isTicketGame,
				source));

			Singleton<ConnectionManager>.Instance.VirtualLobbyConnection
				.SendUserCommandMessage(freeEntry ? UserCommandType.EUCMD_JACKPOT_ARENA_FREE_ENTRY : UserCommandType.EUCMD_TOURNAMENT_JOIN_BY_TEMPLATE, templateID);

			// Returns the joined template id, or 0 when the player lacked funds.
			return templateID;
		}

		return 0;
	}
}

/*
 * Reads one JSON payload twice, first as CashGrind and then as JackpotArenaGrind, so each type
 * takes the fields it maps. The grind manager updates in that order.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogicCashGrindCommand
{
	public static void Execute(Connection connection, string command, string payload)
    {
		CashGrind grindInfo = JsonConvert.DeserializeObject<CashGrind>(payload);
		GrindManager.Instance.UpdateCashGrind(grindInfo);

		JackpotArenaGrind jackpotArenaGrind = JsonConvert.DeserializeObject<JackpotArenaGrind>(payload);
		GrindManager.Instance.UpdateJackpotArenaGrind(jackpotArenaGrind);
    }
}

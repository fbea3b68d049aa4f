/*
 * Reads CashGrindBasicInfo from a JSON payload and gives it to the grind manager; if the payload
 * turns into null, such as the JSON literal null, nothing is updated.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogicCashGrindBasicInfoCommand
{
	public static void Execute(Connection connection, string command, string payload)
    {
		CashGrindBasicInfo info = JsonConvert.DeserializeObject<CashGrindBasicInfo>(payload);
		if (info != null)
		{
			GrindManager.Instance.UpdateCashGrindBasicInfo(info);
		}
    }
}

public class CashGrindBasicInfo
{
	public int playerId;
	public int milestone;
	public int arena_milestone;
}

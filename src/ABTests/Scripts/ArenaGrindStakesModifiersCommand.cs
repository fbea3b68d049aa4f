/*
 * Turns a JSON payload into an ArenaModifiers object and stores it in the grind manager's
 * ArenaGrindModifiers value, replacing whatever modifiers were held before.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogicArenaGrindStakesModifiersCommand
{
	public static void Execute(Connection connection, string command, string payload)
    {
		ArenaModifiers arenaModifiers = JsonConvert.DeserializeObject<ArenaModifiers>(payload);
		GrindManager.Instance.ArenaGrindModifiers.Value = arenaModifiers;
    }
}

public class ArenaModifiers
{
	/// <summary>
	/// Filled by Newtonsoft from the JSON key of the same name; stays null when the payload lacks
	/// it.
	/// </summary>
	public long[] points_per_arena_preliminary;
	public long[] points_per_jackpot_arena;
}

/*
 * Deserializes a JSON list of stake modifiers, each a big-blind range with a multiplier, and
 * replaces GrindManager's GrindStakeModifiers with that list as a whole.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public static class GameLogicCashGrindStakesModifiersCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        List<StakeModifier> modifiers = JsonConvert.DeserializeObject<List<StakeModifier>>(payload);
        Singleton<GrindManager>.Instance.GrindStakeModifiers = modifiers;
    }
}

public class StakeModifier
{
    public int bb_max;
    public int bb_min;
    public float modifier;
}

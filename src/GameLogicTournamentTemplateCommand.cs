/*
 * Defines the JSON shape of a tournament template: fees, prize pool, starting stack, blind levels
 * and payouts by place range. Execute deserializes a payload into this shape.
 */
using Newtonsoft.Json;

internal static class GameLogicTournamentTemplateCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        TournamentTemplateConfig config = JsonConvert.DeserializeObject<TournamentTemplateConfig>(payload);
    }
}

public class TournamentTemplateConfig
{
    public int template_id;
    public string buyin_type;
    public string currency;
    public long entry_fee;
    public long maintenance_fee;
    public long guaranteed_prize_pool;
    public long stack_start;
    public BlindsLevelJSON[] blinds_structure;
    public PayoutLineMoneyJSON[] payout_places;
}

public class BlindsLevelJSON
{
    public int sb;
    public int lb;
    public int ante;
    public int duration;
    public string type;
}

public class PayoutLineMoneyJSON
{
    /// <summary>
    /// A payout line covers places min_place through max_place and lists the prizes for that range.
    /// </summary>
    public int min_place;
    public int max_place;
    public PrizesJSON[] prizes;
}

public class PrizesJSON
{
    public string type;
    public long value;
}

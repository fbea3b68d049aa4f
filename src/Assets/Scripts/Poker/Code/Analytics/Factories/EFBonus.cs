/*
 * Builds bonus-category analytics events for missions, VIP claims and grind milestones. Each
 * method passes an action name and key/value pairs to the base factory's CreateEvent, and the two
 * grind methods share one helper.
 */
using System.Collections.Generic;
using System.Linq;

public class EFBonus : AnalyticsEventFactory<EFBonus>
{
    protected override string Category => EventCategories.BONUS;

    public AnalyticsEvent CreateMissionEvent(string action, string missionId, string prizeType, int prizeValue, int progressPercent, int target)
    {
        return CreateEvent("mission_" + action, ("mission_id", missionId), ("prize_type", prizeType), ("prize_value", prizeValue), ("progress", progressPercent), ("target", target));
    }

    public AnalyticsEvent CreateVIPClaimEvent(int level, int gamechips, int gold)
    {
        return CreateEvent("vip_claim", ("level", level), ("gamechips", gamechips), ("gold", gold));
    }

    public AnalyticsEvent CreateGrindClaimEvent(int milestone, string item, List<CashGrindPrize> prizes, bool cashGrind)
    {
        return CreateGrindEvent("grind_claim", milestone, item, prizes, cashGrind);
    }

    public AnalyticsEvent CreateGrindCompleteEvent(int milestone, string item, List<CashGrindPrize> prizes, bool cashGrind)
    {
        return CreateGrindEvent("grind_complete", milestone, item, prizes, cashGrind);
    }

    private AnalyticsEvent CreateGrindEvent(string action, int milestone, string item, List<CashGrindPrize> prizes, bool cashGrind)
    {
        // A null prize list yields an empty map; prizes are keyed by type, so two prizes of the
        // same type make ToDictionary throw.
        var prizeValues = (prizes ?? new List<CashGrindPrize>()).ToDictionary(x => x.type, x => x.value);
        // Milestone is reported one-based, so index 0 is sent as 1, and the flag picks "cash" or
        // "arena".
        return CreateEvent(action, ("grind", cashGrind ? "cash" : "arena"), ("milestone", milestone + 1), ("item", item), ("prizes", prizeValues));
    }
}

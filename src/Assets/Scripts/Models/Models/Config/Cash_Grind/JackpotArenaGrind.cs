/*
 * Deserialized model of the jackpot arena grind with helpers that derive progress from it. The
 * current milestone is the first unclaimed item in arena_collection, or the last item once all are
 * claimed, and its progress comes from arena_milestone points against points_required. The
 * collection counts as completed when the current milestone is the last one and its progress is
 * exactly 100 percent.
 */
using System.Collections.Generic;

namespace Models.Config.Cash_Grind
{
    public class JackpotArenaGrind
    {
        public List<JackpotArenaGrindCollectionItem> arena_collection;
        public JackpotArenaGrindMilestoneItem arena_milestone;
        public List<long> points_per_arena_type;

        public List<CashGrindPrize> GetCurrentPrizes()
        {
            return arena_collection[GetCurrentMilestone()].prizes;
        }

        public bool IsCurrentMilestoneCompleted()
        {
            return GetCurrentMilestonePercent() == 100;
        }

        public int GetCurrentMilestonePercent()
        {
            // The percentage is truncated, so 199 of 200 points gives 99 and the milestone is not
            // yet complete; a missing arena_milestone counts as 100.
            return arena_milestone != null ? (int)(100f * ((float)arena_milestone.points / (float)arena_milestone.points_required)) : 100;
        }

        public bool IsMilestoneClaimed(int milestoneNumber)
        {
            return arena_collection[milestoneNumber].claimed;
        }

        public int GetCurrentMilestone()
        {
            // FindIndex returns -1 when every item is claimed, which maps to the last index; an
            // empty list yields -1.
            var result = arena_collection.FindIndex(x => !x.claimed);
            return result >= 0 ? result : arena_collection.Count - 1;
        }

        public long GetCurrentMilestonePoints()
        {
            // Points and requirement both read as 0 once the whole collection is completed.
            if (IsCollectionCompleted())
            {
                return 0;
            }

            return arena_milestone.points;
        }

        public long GetCurrentMilestonePointsRequired()
        {
            if (IsCollectionCompleted())
            {
                return 0;
            }

            return arena_milestone.points_required;
        }

        public bool IsCollectionCompleted()
        {
            return GetCurrentMilestone() == arena_collection.Count - 1 && IsCurrentMilestoneCompleted();
        }
    }

    public class JackpotArenaGrindCollectionItem
    {
        public bool claimed;
        public string item;
        public List<CashGrindPrize> prizes;
    }

    public class JackpotArenaGrindMilestoneItem
    {
        public long points;
        public long points_required;
    }
}

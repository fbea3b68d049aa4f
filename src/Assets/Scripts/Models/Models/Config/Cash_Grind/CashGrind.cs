/*
 * Reads the cash grind reply to find where the player stands. The current milestone is the first
 * unclaimed collection entry. The current level is the first level whose points are below its
 * requirement, and progress is that level's points over its requirement. Both fall back to the
 * last entry when everything is claimed or complete.
 */
using System.Collections.Generic;

namespace Models.Config.Cash_Grind
{
    // The cash grind as the cash_grind_request "info" reply carries it (JSON):
    // {"collection":[{"claimed","levels_count","prizes":[{"type","value"}]}],
    //  "milestone":[{"claimed","points","points_required","prizes":[...]}], "points_per_stake":[...]}
    // collection = the milestones (rings); milestone = the levels (cards) of the current milestone.
    public class CashGrind
    {
        public List<CashGrindCollectionItem> collection;
        public List<CashGrindMilestoneItem> milestone;
        public List<long> points_per_stake;

        public int GetCurrentMilestone()
        {
            int index = collection.FindIndex(x => !x.claimed);
            // When all entries are claimed it stays on the last index, and an empty collection
            // gives -1.
            return index >= 0 ? index : collection.Count - 1;
        }

        public int GetCurrentLevel()
        {
            if (milestone == null || milestone.Count == 0)
            {
                return 0;
            }
            int index = milestone.FindIndex(x => x.points < x.points_required);
            return index >= 0 ? index : milestone.Count - 1;
        }

        public float GetCurrentLevelProgress()
        {
            if (milestone == null || milestone.Count == 0)
            {
                return 0f;
            }
            CashGrindMilestoneItem level = milestone[GetCurrentLevel()];
            // For example, 30 of 120 points gives 0.25. Points past the requirement are capped at
            // 1, and a requirement of zero counts as full.
            return level.points_required > 0 ? System.Math.Min(1f, (float)level.points / level.points_required) : 1f;
        }

        public int GetFirstNotClaimedLevelIndex(int milestoneNumber)
        {
            // Levels are looked up only for the current milestone. Any other number or a missing
            // list gives -1, and so does a list in which every level is claimed.
            if (milestone == null || milestoneNumber != GetCurrentMilestone())
            {
                return -1;
            }
            return milestone.FindIndex(x => !x.claimed);
        }
    }

    public class CashGrindCollectionItem
    {
        public bool claimed;
        public int levels_count;
        public List<CashGrindPrize> prizes;
    }

    public class CashGrindMilestoneItem
    {
        public bool claimed;
        public long points;
        public long points_required;
        public List<CashGrindPrize> prizes;
    }

    public class CashGrindPrize
    {
        public string type;
        public long value;
    }
}

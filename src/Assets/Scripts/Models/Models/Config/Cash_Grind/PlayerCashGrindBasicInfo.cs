/*
 * Cached grind summary for one player; the expiry timestamp is used by GrindManager to decide when
 * to refresh.
 */
namespace Models.Config.Cash_Grind
{
    public class PlayerCashGrindBasicInfo
    {
        public ObservableField<int> MilestonesCompleted = new ObservableField<int>();
        public ObservableField<int> ArenaMilestonesCompleted = new ObservableField<int>();
        public long CacheExpireTimestamp;
    }
}

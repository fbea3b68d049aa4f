/// <summary>
/// Describes one stake level: its blinds, player count, group and ID, with buy-in limits of 40 and
/// 100 big blinds.
/// </summary>
public class TableStakeConfig
{
    public long SmallBlind;
    public long BigBlind;
    public int PlayersCount;
    public StakeGroup StakeGroup;
    public int StakesID;

    public long MinBuyin
    {
        get { return BigBlind*40; }
    }

    public long MaxBuyin
    {
        get { return BigBlind * 100; }
    }
    
}

/// <summary>
/// One mission slot's data for a card; "locked" and "waiting" groups mark inactive missions.
/// </summary>
public class MissionModel : Model {
    public const string LOCKED_MISSION_GROUP = "locked";
    public const string WAITING_MISSION_GROUP = "waiting";

    public int Slot;
    public int Target;
    public int Counter;
    public int PrizeValue;
    public bool Abortable;
    public long DeadlineTimestamp;
    public string ID;
    public string Group;
    public string PrizeType;
    public string Description;
    public long VipPoints;
}

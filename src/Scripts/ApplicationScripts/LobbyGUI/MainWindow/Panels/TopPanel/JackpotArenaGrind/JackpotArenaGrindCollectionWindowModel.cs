/// <summary>
/// Holds the active milestone for the jackpot arena collection window.
/// </summary>
public class JackpotArenaGrindCollectionWindowModel : Model
{
    public int ActiveMilestone;
}

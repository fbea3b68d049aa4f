/// <summary>
/// Receives a promotion-claim command and takes no action on its arguments.
/// </summary>
public static class GameLogicCrmPromotionClaimCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
    }
}

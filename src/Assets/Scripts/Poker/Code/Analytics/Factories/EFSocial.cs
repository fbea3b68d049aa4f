/// <summary>
/// Builds social_join events, sending the enum type lowercased (FRIEND_REQUEST as "friend_request")
/// with the other player's ID.
/// </summary>
public class EFSocial : AnalyticsEventFactory<EFSocial>
{
    public enum SocialEventType
    {
        FRIEND_REQUEST
    }

    protected override string Category => EventCategories.SOCIAL;

    public AnalyticsEvent CreateSocialJoinEvent(SocialEventType eventType, int otherPlayerID)
    {
        return CreateEvent("social_join", ("type", eventType.ToString().ToLowerInvariant()), ("other_player_id", otherPlayerID));
    }
}

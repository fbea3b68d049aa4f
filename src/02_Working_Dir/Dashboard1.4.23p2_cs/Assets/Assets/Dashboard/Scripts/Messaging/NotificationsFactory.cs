/*
 * Builds notifications by cloning two serialized prefabs and filling in name, lifetime, text and
 * callbacks. The returned object is not added to NotificationsManager here; callers do that.
 * Join-style notifications go through two private builders. These run the same join callback from
 * both dashboard and table and use the reject callback as the close action. The name set here is
 * what the manager uses for anti-spam and for its one-per-name listing.
 */
using System;
using UnityEngine;

public class NotificationsFactory: Singleton<NotificationsFactory>
{
    [SerializeField]
    private SocialNotification _socialNotification;

	[SerializeField]
	private InfoNotification _infoNotification;

	public BaseNotification CreateBuddyJoinedCashTableNotification(string nick, int playerId, string stakes, Action joinAction)
    {
        // Fixed lifetime of 30. No reject callback is passed, so CloseAction stays null.
        return CreateJoinTableNotification(nick, playerId, stakes, joinAction, null, 
            "buddy_joined_cash", "IDS_MOBILE_NOTIFICATION_FRIEND_JOIN_CASH", 30);
    }

    public BaseNotification CreateBuddyInvitedToTableNotification(int playerId, string stakes, uint lifetime, Action joinAction, Action rejectInvitation)
    {
        // An empty nick is passed, so only the description and stakes fill the text.
        return CreateJoinTableNotification(string.Empty, playerId, stakes, joinAction, rejectInvitation, 
            "invited_to_table", "IDS_MOBILE_NOTIFICATION_TABLE_INVITATION_MESSAGE", lifetime);
    }

    public BaseNotification CreateLonelyPlayerNotification(string stakes, uint lifetime, Action joinAction, Action rejectInvitation)
    {
        return CreateSystemJoinTableNotification("lonely_player", "IDS_NOTIFICATION_LONELY_PLAYER_INVITATION", stakes, joinAction, rejectInvitation, lifetime);
    }

    public BaseNotification CreateHigherTableNotification(string stakes, uint lifetime, Action joinAction, Action rejectInvitation)
    {
        return CreateSystemJoinTableNotification("higher_stakes", "IDS_NOTIFICATION_HIGHER_STAKES", stakes, joinAction, rejectInvitation, lifetime);
    }

    public BaseNotification CreateInvitedToBuddiesNotification(string nick, int playerId, Action joinAction)
    {
        // Same setup as the join builders, but with an empty stakes argument and no CloseAction.
        var obj = Instantiate(_socialNotification) as SocialNotification;
        obj.NotificationName = "invited_to_buddies";
        obj.SetLifeTime(30);
        obj.SetText(nick, "IDS_MOBILE_NOTIFICATION_FRIEND_INVITE", string.Empty);
        obj.SetPlayerId(playerId);
        obj.DashboardAction = joinAction;
        obj.TableAction = joinAction;

        return obj;
    }

	/// <summary>
	/// Unlike the social notifications, the two callbacks here may differ, and
	/// InfoNotification.Action runs only the one for the current context.
	/// </summary>
	public InfoNotification CreateInfoNotification(string name, string descriptionIds, Action tableAction, Action dashboardAction, uint lifeTime = 0)
	{
		var obj = Instantiate(_infoNotification) as InfoNotification;
		obj.NotificationName = name;
		obj.SetLifeTime(lifeTime);
		obj.SetText(descriptionIds);
		obj.TableAction = tableAction;
		obj.DashboardAction = dashboardAction;
		return obj;
	}

    private SocialNotification CreateJoinTableNotification(string nick, int playerId, string stakes, Action joinAction, Action rejectInvitaion, string notificationName, string descriptionIds, uint lifetime)
    {
        var obj = Instantiate(_socialNotification) as SocialNotification;
        obj.NotificationName = notificationName;
        obj.SetLifeTime(lifetime);
        // Stakes are wrapped in bold, colored rich-text tags, e.g. "10/20" becomes
        // <b><color=...>10/20</color></b>.
        obj.SetText(nick, descriptionIds, "<b><color=#D3F8FFFF>" + stakes + "</color></b>");
        obj.SetPlayerId(playerId);
        obj.DashboardAction = joinAction;
        obj.TableAction = joinAction;
        obj.CloseAction = rejectInvitaion;
        return obj;
    }

    private SocialNotification CreateSystemJoinTableNotification(string name, string descriptionIds, string stakes, Action joinAction, Action rejectInvitaion,  uint lifetime)
    {
        // Differs from CreateJoinTableNotification only by an empty nick and no SetPlayerId call.
        var obj = Instantiate(_socialNotification) as SocialNotification;
        obj.NotificationName = name;
        obj.SetLifeTime(lifetime);
        obj.SetText(string.Empty, descriptionIds, "<b><color=#D3F8FFFF>" + stakes + "</color></b>");
        obj.DashboardAction = joinAction;
        obj.TableAction = joinAction;
        obj.CloseAction = rejectInvitaion;
        return obj;
    }
}

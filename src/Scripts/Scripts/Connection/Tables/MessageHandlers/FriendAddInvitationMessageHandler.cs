/*
 * Shows a notification when a player invites us to be friends. Accepting it runs AcceptInvitation
 * with the inviting player's ID.
 */
using Messages;
using System.IO;

internal class FriendAddInvitationMessageHandler : MessageHandler
{
	public FriendAddInvitationMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		var ticket = new PlayerInfoMini();
		ticket.Deserialize(reader);

		// The lambda captures the ticket, so the accept action keeps the inviter's ID until the
		// player answers.
		NotificationsManager.Instance.AddNotification(NotificationsFactory.Instance.CreateInvitedToBuddiesNotification(ticket.Nick, ticket.ID,
			() => AcceptInvitation(ticket.ID)));
	}

	/// <summary>
	/// Sends the accept command through the lobby connection and then sends a social join event to
	/// analytics. If the inviter is not yet in the buddy list, it adds a Buddy that has only the ID
	/// set. Finally it opens the profile view on the buddies panel for that player.
	/// </summary>
	private void AcceptInvitation(int invitingPlayerId)
	{
		ConnectionManager.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_ADD_TO_FRIENDS_INVITATION_ACCEPT, invitingPlayerId);
		AnalyticsManager.Instance.Send(EFSocial.Instance.CreateSocialJoinEvent(EFSocial.SocialEventType.FRIEND_REQUEST, invitingPlayerId));

		var buddyList = BuddiesManager.Instance.BuddiesList;
		var buddy = buddyList.Find(x => x.ID == invitingPlayerId);

		if (buddy == null)
		{
			var b = new Buddy { ID = invitingPlayerId };
			buddyList.Add(b);
		}
		
		ViewsManager.Instance.ShowProfileView(buddyList, PlayersPanelType.BUDDIES_PANEL, invitingPlayerId);
	}
}

/*
 * Removes a closed game session from whichever buddy holds it and stamps that buddy's
 * OfflineSince. A boolean after the instance id is read and discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class OnlineFriendRemoveMessageHandler : MessageHandler
{
    public OnlineFriendRemoveMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int instanceId = reader.ReadInt32();
		reader.ReadBoolean();
		for (int i = 0; i < Singleton<BuddiesManager>.Instance.BuddiesList.Count; i++)
		{
			Buddy buddy = Singleton<BuddiesManager>.Instance.BuddiesList[i];
			foreach (BuddyGame game in buddy.Games)
			{
				// The break right after Remove keeps the foreach from advancing over a changed
				// list, so at most one game per buddy is removed.
				if (game.InstanceID == instanceId)
				{
					buddy.Games.Remove(game);
					// OfflineSince is stored as Unix seconds in UTC.
					buddy.OfflineSince = (ulong)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
					Singleton<BuddiesManager>.Instance.BuddiesList.Update(i, buddy);
					break;
				}
			}
		}
	}
}

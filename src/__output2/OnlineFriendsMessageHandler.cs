/*
 * Rebuilds buddy data from a full snapshot and merges it into the shared list. The first section
 * lists online game sessions: entries for other game numbers are skipped, and the rest are grouped
 * into one Buddy per player ID, each with a new BuddyGame. Buddies whose Online is false are then
 * moved to the end and stamped offline now. The second section carries offline buddies as id plus
 * timestamp. UpdateBuddiesList merges everything by ID and sends one table-details request
 * covering each distinct table GID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal class OnlineFriendsMessageHandler : MessageHandler
{
    public OnlineFriendsMessageHandler(Connection connection) : base(connection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);
        // The same two reader objects are reused for every entry, and their values are copied into
        // new Buddy and BuddyGame objects before the next Deserialize.
        PlayerInstance playerInstance = new PlayerInstance();
        RoomInfoLong roomInfoLong = new RoomInfoLong();
        List<Buddy> buddiesList = new List<Buddy>();
        Buddy buddy;
        BuddyGame buddyGame;
        ulong offlineSince;

	    int online_count = reader.ReadInt32();
	    for (int i = 0; i < online_count; i++)
	    {
	        int id = reader.ReadInt32();
	        playerInstance.Deserialize(reader);
	        roomInfoLong.Deserialize(reader);

	        if (roomInfoLong.GameNumber != Singleton<BuddiesManager>.Instance.GameNumber)
	            continue;

	        // The search runs only over this batch's list, so several games of one player end up
	        // under a single Buddy.
	        buddy = buddiesList.Find((Buddy x) => x.ID == playerInstance.PlayerInfoMini.ID);

	        if (buddy == null)
	        {
	            buddy = new Buddy();
	            buddy.ID = playerInstance.PlayerInfoMini.ID;
	            buddy.Nick = playerInstance.PlayerInfoMini.Nick;
                buddy.VIP = playerInstance.VIP;
                buddiesList.Add(buddy);
            }
			// Every kept entry adds a new game, and instance ids are not checked for duplicates
			// here.
			buddyGame = new BuddyGame();
            buddyGame.InstanceID = id;
            buddyGame.TableGid = playerInstance.TableGID;
            buddyGame.RoomNumber = roomInfoLong.RoomNumber;
            buddyGame.GameNumber = roomInfoLong.GameNumber;
            buddyGame.RoomName = roomInfoLong.RoomName;
            buddyGame.Addr = roomInfoLong.Addr;
            buddyGame.Ports = roomInfoLong.Ports;
            buddyGame.Flags = roomInfoLong.Flags;
            buddyGame.IsTableOpen = Singleton<TableManager>.Instance.HeroOnTable(playerInstance.TableGID);
	        buddy.Games.Add(buddyGame);
	    }

        // Walking backwards lets a buddy be moved to the end without being visited again. Each
        // buddy whose Online is false gets the current UTC Unix seconds as OfflineSince.
        for (int i = buddiesList.Count - 1; i >= 0; i--)
        {
            if (buddiesList[i].Online)
                continue;

            buddy = buddiesList[i];
            buddiesList.Remove(buddy);

            buddy.OfflineSince = (ulong)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

            buddiesList.Add(buddy);
        }

        // The counter is reused for the second section, which lists offline buddies as id and
        // offline timestamp.
        online_count = reader.ReadInt32();
        for (int i = 0; i < online_count; i++)
        {
            int id = reader.ReadInt32();
            offlineSince = reader.ReadUInt64();

            // A buddy already in the batch only has OfflineSince overwritten; otherwise a bare
            // Buddy holding just the ID is added.
            buddy = buddiesList.Find((Buddy x) => x.ID == id);
            if (buddy == null)
            {
                buddy = new Buddy();
                buddy.ID = id;
                buddy.OfflineSince = offlineSince;
                buddiesList.Add(buddy);
            }

            buddy.OfflineSince = offlineSince;
        }

        UpdateBuddiesList(buddiesList);
    }

    /// <summary>
    /// Replaces or appends each buddy in the shared list by ID, and builds one request entry per
    /// distinct table GID.
    /// </summary>
    private void UpdateBuddiesList(List<Buddy> buddiesList)
    {
        List<Dictionary<object, object>> requestData = new List<Dictionary<object, object>>();
        foreach (Buddy buddy in buddiesList)
        {
            int index = Singleton<BuddiesManager>.Instance.BuddiesList.FindIndex((Buddy x) => x.ID == buddy.ID);
            if (index < 0)
                Singleton<BuddiesManager>.Instance.BuddiesList.Add(buddy);
            else
                Singleton<BuddiesManager>.Instance.BuddiesList.Update(index, buddy);

            foreach (BuddyGame game in buddy.Games)
            {
                if (string.IsNullOrEmpty(game.TableGid))
                    continue;

                // A GID already in the request is skipped; the check looks at dictionary values,
                // so duplicates are caught across buddies.
                if (requestData.Find((Dictionary<object, object> x) => x.ContainsValue(game.TableGid)) != null)
                    continue;

                Dictionary<object, object> table = new Dictionary<object, object>();
                table.Add("gid", game.TableGid);
                if (game.IsTournament())
                {
                    table.Add("room", game.RoomNumber);
                }
                requestData.Add(table);
            }
        }
        // Nothing is sent when no game had a table GID.
        if (requestData.Count == 0)
            return;

        string tableJson = JsonConvert.SerializeObject(requestData);

        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_tables_details", tableJson);
    }
}

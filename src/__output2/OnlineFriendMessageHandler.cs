/*
 * Merges one online buddy's game into the shared buddies list. The handler reads an instance id,
 * player data and room data, and skips the entry if the room's game number differs from the
 * manager's. It finds or creates the Buddy, refreshes nick and VIP, adds a BuddyGame if that
 * instance id is new, then adds or updates the buddy in the list. If the game has a table GID, it
 * requests that table's details from the lobby as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal class OnlineFriendMessageHandler : MessageHandler
{
    public OnlineFriendMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
        base.HandleInternal(reader);

        // The instance id identifies this game session among the buddy's games.
        int id = reader.ReadInt32();
        PlayerInstance playerInstance = new PlayerInstance();
        playerInstance.Deserialize(reader);
        RoomInfoLong roomInfoLong = new RoomInfoLong();
        roomInfoLong.Deserialize(reader);

	    if (roomInfoLong.GameNumber != Singleton<BuddiesManager>.Instance.GameNumber)
	        return;

        // Reusing an existing buddy keeps its other games; a new buddy starts with only its ID.
        Buddy buddy = Singleton<BuddiesManager>.Instance.BuddiesList.Find((Buddy x) => x.ID == playerInstance.PlayerInfoMini.ID);

        if (buddy == null)
        {
            buddy = new Buddy();
            buddy.ID = playerInstance.PlayerInfoMini.ID;
        }

        buddy.Nick = playerInstance.PlayerInfoMini.Nick;
        buddy.VIP = playerInstance.VIP;

        // A game already stored under this instance id is left untouched; only a new game gets its
        // fields filled and is added.
        BuddyGame game = buddy.Games.Find((BuddyGame x) => x.InstanceID == id);
	    if (game == null)
	    {
	        game = new BuddyGame();
            game.InstanceID = id;
	        game.TableGid = playerInstance.TableGID;
            game.RoomNumber = roomInfoLong.RoomNumber;
            game.GameNumber = roomInfoLong.GameNumber;
            game.RoomName = roomInfoLong.RoomName;
            game.Addr = roomInfoLong.Addr;
            game.Ports = roomInfoLong.Ports;
            game.Flags = roomInfoLong.Flags;
            // IsTableOpen records whether our own player is seated at that table.
            game.IsTableOpen = Singleton<TableManager>.Instance.HeroOnTable(playerInstance.TableGID);
	        buddy.Games.Add(game);
        }

        // The search by ID runs again so a new buddy is appended and an existing one is replaced
        // in place through Update.
        int index = Singleton<BuddiesManager>.Instance.BuddiesList.FindIndex((Buddy x) => x.ID == buddy.ID);
        if (index < 0)
            Singleton<BuddiesManager>.Instance.BuddiesList.Add(buddy);
        else
            Singleton<BuddiesManager>.Instance.BuddiesList.Update(index, buddy);

	    if (string.IsNullOrEmpty(game.TableGid))
	        return;

        List<Dictionary<object, object>> requestData = new List<Dictionary<object, object>>();
        Dictionary<object, object> table = new Dictionary<object, object>();
        table.Add("gid", game.TableGid);
        // Tournament tables also send their room number, for example [{"gid":"T1","room":5}].
        if (game.IsTournament())
        {
            table.Add("room", game.RoomNumber);
        }
        requestData.Add(table);
        string tableJson = JsonConvert.SerializeObject(requestData);

        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_tables_details", tableJson);
	}
}

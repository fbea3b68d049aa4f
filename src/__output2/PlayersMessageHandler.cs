/*
 * Reads a count-prefixed list of player records and updates the player manager with each one.
 */
using System.Collections.Generic;
using System.IO;

public class PlayersMessageHandler : MessageHandler
{
    public PlayersMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);

	    List<Player> playersList = new List<Player>();
	    int playersCount = reader.ReadInt32();
	    // Every record is read before any update is made, and a count of zero updates nothing.
	    for (int i = 0; i < playersCount; i++)
	    {
	        Player player = new Player();
	        player.Deserialize(reader);
	        playersList.Add(player);
	    }

	    foreach (var playerInfo in playersList)
	    {
	        Singleton<PlayerManager>.Instance.UpdatePlayersList(playerInfo);
	    }
	}
}

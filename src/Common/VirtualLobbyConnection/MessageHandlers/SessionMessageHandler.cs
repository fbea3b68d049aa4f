/*
 * Applies a new session from the server. The deserialized PlayerInfo's IDs are copied into the
 * shared ConnectionConfig, the stored password is cleared, our player ID is published and the
 * connection's ping coroutine is started.
 */
using System.IO;

public class SessionMessageHandler : MessageHandler
{
	public SessionMessageHandler(Connection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		PlayerInfo playerInfo = new PlayerInfo();
		playerInfo.Deserialize(reader);
		ConnectionConfig connectionConfig = Singleton<ConnectionManager>.Instance.ConnectionConfig;
		connectionConfig.AccessID = playerInfo.ID;
		connectionConfig.AccessRID = playerInfo.RID;
		connectionConfig.AccessOldRID = playerInfo.OldRID;
		connectionConfig.AccessSID = playerInfo.SID;
		connectionConfig.AccessLID = playerInfo.LID;
		connectionConfig.AccessPassword = string.Empty;
		Singleton<PlayerManager>.Instance.OurPlayerID.Value = playerInfo.ID;
		_connection.StartPingCoroutine();
		// Only a virtual lobby connection passes the player and session IDs on to MobileAppParams.
		if (_connection is VirtualLobbyConnection)
		{
			Singleton<MobileAppParams>.Instance.SetSessionParams(playerInfo.ID, playerInfo.SID);
		}
	}
}

/*
 * Handles a room message by deserializing its RoomConfig and recording the server's runtime time
 * together with the local timestamp taken when the message arrives.
 */
using System.IO;

internal class RoomMessageHandler : MessageHandler
{
	public RoomMessageHandler(Connection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		RoomConfig roomConfig = new RoomConfig();
		roomConfig.Deserialize(reader);
		TimeUtils.ServerTimestamp = (long)roomConfig.RuntimeTime;
		TimeUtils.OurTimestamp = TimeUtils.GetTimestampNow();
	}
}

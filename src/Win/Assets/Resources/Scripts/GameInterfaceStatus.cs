using System.IO;

// Wire (IGM_GAME_STATUS): int32 SideToMove, uint64 LastMoveStartTime, int32 n (≤ 10),
// then n × (int64 Money, uint64 TimeSlots).
public class GameInterfaceStatus : NetStructure
{
	public int SideToMove;
	public ulong LastMoveStartTime;
	public long[] Money = new long[GameInterface.SlotCount];
	public ulong[] TimeSlots = new ulong[GameInterface.SlotCount];

	public override void Deserialize(BinaryReader reader)
	{
		SideToMove = reader.ReadInt32();
		LastMoveStartTime = reader.ReadUInt64();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			Money[i] = reader.ReadInt64();
			TimeSlots[i] = reader.ReadUInt64();
		}
	}
}

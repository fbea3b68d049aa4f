using System.IO;

// Wire (IGM_BONUS_RECEIVED): int32 Type, int64 Value.
public class BonusInfo : NetStructure
{
	public int Type;
	public long Value;

	public override void Deserialize(BinaryReader reader)
	{
		Type = reader.ReadInt32();
		Value = reader.ReadInt64();
	}
}

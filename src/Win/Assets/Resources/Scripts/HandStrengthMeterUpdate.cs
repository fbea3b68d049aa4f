using System.IO;

// Wire (IGM_HAND_STRENGTH_METER_UPDATE): int32 n, then n × int32 value; the client shows Values[2].
public class HandStrengthMeterUpdate : NetStructure
{
	public int[] Values = new int[0];

	public override void Deserialize(BinaryReader reader)
	{
		Values = new int[reader.ReadInt32()];
		for (int i = 0; i < Values.Length; i++)
		{
			Values[i] = reader.ReadInt32();
		}
	}
}

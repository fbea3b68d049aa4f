/*
 * Reads which buttons are enabled: one bit set for the misc buttons, then a count-prefixed run of
 * per-slot bit sets filled from slot 0. Slots past the count keep whatever they held before.
 */
using System.IO;

// Wire (IGM_GAME_QUERY): BA32 MiscButtons, int32 n (≤ 10), then n × BA32 PlayersButtons.
public class GameInterfaceQuery : NetStructure
{
	public BitArray32 MiscButtons = new BitArray32();
	public BitArray32[] PlayersButtons = new BitArray32[GameInterface.SlotCount];

	public GameInterfaceQuery()
	{
		for (int i = 0; i < PlayersButtons.Length; i++)
		{
			PlayersButtons[i] = new BitArray32();
		}
	}

	public override void Deserialize(BinaryReader reader)
	{
		MiscButtons.Deserialize(reader);
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			PlayersButtons[i].Deserialize(reader);
		}
	}
}

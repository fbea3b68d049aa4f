using System.IO;

// Wire (IGM_POKER_MONEY_MOVE): int32 animation, int64 moneyInPot, int32 potNumber, int32 n (≤ 10),
// then n × (int64 playersMoney, int32 playersMoneySlot).
public class MoneyMoveData : NetStructure
{
	public int animation;
	public long moneyInPot;
	public int potNumber;
	public long[] playersMoney = new long[GameInterface.SlotCount];
	public int[] playersMoneySlot = new int[GameInterface.SlotCount];

	public override void Deserialize(BinaryReader reader)
	{
		animation = reader.ReadInt32();
		moneyInPot = reader.ReadInt64();
		potNumber = reader.ReadInt32();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			playersMoney[i] = reader.ReadInt64();
			playersMoneySlot[i] = reader.ReadInt32();
		}
	}
}

using System.IO;

// Wire: int32 GameType, int32 GameMode (GameInterface.GameModeType), BA32 Players, BA32 PlayersTakePartInGame,
// int32 n (≤ 10), then n × (PlayerInfoMini slot, int32 SeatStatusType); slots past n stay empty.
public class GameInterfaceConfig : NetStructure
{
	public int GameType;
	public GameInterface.GameModeType GameMode;
	public BitArray32 Players = new BitArray32();
	public BitArray32 PlayersTakePartInGame = new BitArray32();
	public PlayerInfoMini[] Slots = new PlayerInfoMini[GameInterface.SlotCount];
	public SeatStatusType[] SeatsStatus = new SeatStatusType[GameInterface.SlotCount];

	public GameInterfaceConfig()
	{
		for (int i = 0; i < Slots.Length; i++)
		{
			Slots[i] = new PlayerInfoMini();
		}
	}

	public override void Deserialize(BinaryReader reader)
	{
		GameType = reader.ReadInt32();
		GameMode = (GameInterface.GameModeType)reader.ReadInt32();
		Players.Deserialize(reader);
		PlayersTakePartInGame.Deserialize(reader);
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			Slots[i].Deserialize(reader);
			SeatsStatus[i] = (SeatStatusType)reader.ReadInt32();
		}
	}
}

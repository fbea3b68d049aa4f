using System.IO;

// Wire (IGM_PLAYER, each item of IGM_PLAYERS): PlayerInfo in its player-message form
// (PlayerInfo.DeserializeFromPlayerMessage), PlayerMoney, PlayerResultsPoker.
public class Player : NetStructure
{
	public PlayerInfo Info = new PlayerInfo();
	public PlayerMoney Money = new PlayerMoney();
	public PlayerResultsPoker ResultsPoker = new PlayerResultsPoker();

	public bool IsNewUser()
	{
		return ResultsPoker.GC == 0;
	}

	public bool IsPro()
	{
		return ResultsPoker.MainStakes == PlayerResultsPoker.EPOKER_STAKES_HIGH;
	}

	public override void Deserialize(BinaryReader reader)
	{
		Info.DeserializeFromPlayerMessage(reader);
		Money.Deserialize(reader);
		ResultsPoker.Deserialize(reader);
	}
}

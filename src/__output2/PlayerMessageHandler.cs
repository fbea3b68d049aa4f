/*
 * Applies one player record: the players list is updated, money is set, and level, XP and
 * next-level progress are derived.
 */
using System.IO;

public class PlayerMessageHandler : MessageHandler
{
	public PlayerMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
	    Player player = new Player();
	    player.Deserialize(reader);
        Singleton<PlayerManager>.Instance.UpdatePlayersList(player);
        Singleton<PlayerManager>.Instance.SetPlayerMoney(player.Info.ID, player.Money.Money);
        // All three derived values use the same inputs: the poker GC result, money won and money
        // lost.
        Singleton<PlayerManager>.Instance.SetPlayerInformation(player.Info.ID,
            Utilities.CalculatePlayerLevel(player.ResultsPoker.GC, player.Money.MoneyWon, player.Money.MoneyLost),
            Utilities.CalculatePlayerXP(player.ResultsPoker.GC, player.Money.MoneyWon, player.Money.MoneyLost),
            Utilities.CalculateNextLevelProgress(player.ResultsPoker.GC, player.Money.MoneyWon, player.Money.MoneyLost));
	}
}

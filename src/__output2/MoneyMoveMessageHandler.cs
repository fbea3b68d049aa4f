/*
 * Converts a money-move message into a MoneyMove and applies it to the table logic.
 */
using System.IO;

internal class MoneyMoveMessageHandler : TableConnectionMessageHandler
{
	public MoneyMoveMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		MoneyMoveData moneyMoveData = new MoneyMoveData();
		moneyMoveData.Deserialize(reader);
		// Each field is copied one-to-one: animation, pot amount, pot number, and per-player money
		// with its slots.
		MoneyMove moneyMove = new MoneyMove();
		moneyMove.Animation = moneyMoveData.animation;
		moneyMove.MoneyInPot = moneyMoveData.moneyInPot;
		moneyMove.PotNumber = moneyMoveData.potNumber;
		moneyMove.PlayersMoney = moneyMoveData.playersMoney;
		moneyMove.PlayersMoneySlot = moneyMoveData.playersMoneySlot;
		this.GameTableLogic.UpdateFromMoneyMove(moneyMove);
	}
}

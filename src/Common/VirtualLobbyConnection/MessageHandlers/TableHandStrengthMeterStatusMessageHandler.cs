/*
 * Deserializes the hand strength meter state and stores it on the hero's slot logic. When the hero
 * has no slot at this table, the state is dropped.
 */
using System.IO;

public class TableHandStrengthMeterStatusMessageHandler : TableConnectionMessageHandler
{
	public TableHandStrengthMeterStatusMessageHandler(TableConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		HandStrengthMeterState handStrengthMeterState = new HandStrengthMeterState();
		handStrengthMeterState.Deserialize(reader);
		PlayerSlotLogic heroSlotLogic = GameTableLogic.GetHeroSlotLogic();
		if (heroSlotLogic != null)
		{
			heroSlotLogic.HSMState = handStrengthMeterState.State;
		}
	}
}

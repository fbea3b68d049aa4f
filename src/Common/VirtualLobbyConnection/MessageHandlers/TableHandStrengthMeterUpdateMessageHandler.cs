/*
 * Deserializes a hand strength meter update and gives the hero's slot the third entry of its
 * Values. The update is ignored if the hero has no slot.
 */
using System.IO;

public class TableHandStrengthMeterUpdateMessageHandler : TableConnectionMessageHandler
{
	public TableHandStrengthMeterUpdateMessageHandler(TableConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		HandStrengthMeterUpdate handStrengthMeterUpdate = new HandStrengthMeterUpdate();
		handStrengthMeterUpdate.Deserialize(reader);
		PlayerSlotLogic heroSlotLogic = GameTableLogic.GetHeroSlotLogic();
		if (heroSlotLogic != null)
		{
			heroSlotLogic.SetHSMValue(handStrengthMeterUpdate.Values[2]);
		}
	}
}

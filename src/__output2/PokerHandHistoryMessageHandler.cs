/*
 * Deserializes a single hand-history element from a table message and passes it to the table
 * logic.
 */
using System.IO;

public class PokerHandHistoryMessageHandler : TableConnectionMessageHandler
{
    public PokerHandHistoryMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
		PokerHandHistoryElement pokerHandHistoryElement = new PokerHandHistoryElement();
		pokerHandHistoryElement.Deserialize(reader);
        this.GameTableLogic.UpdateFromHandHistoryElement(pokerHandHistoryElement);
	}
}

/*
 * Deserializes a cards-move message from a table connection and passes it to the table logic.
 */
using System.IO;

public class PokerCardsMoveMessageHandler : TableConnectionMessageHandler
{
    public PokerCardsMoveMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
		PokerCardsMove cardsMove = new PokerCardsMove();
		cardsMove.Deserialize(reader);
        this.GameTableLogic.UpdateFromPokerCardsMove(cardsMove);
	}
}

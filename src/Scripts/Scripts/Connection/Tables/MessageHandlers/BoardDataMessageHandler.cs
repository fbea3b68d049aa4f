/*
 * Reads poker board data from a table message and applies it to the table's shared GameTableLogic.
 */
using System.IO;

public class BoardDataMessageHandler : TableConnectionMessageHandler
{
	public BoardDataMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		var pokerBoardData = new PokerBoardData();
		pokerBoardData.Deserialize(reader);

		GameTableLogic.UpdateFromPokerBoardData(pokerBoardData);
	}
}

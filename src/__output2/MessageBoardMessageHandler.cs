/*
 * Deserializes a board message from a table connection and passes it to the table logic.
 */
using System.IO;

public class MessageBoardMessageHandler : TableConnectionMessageHandler
{
    public MessageBoardMessageHandler(TableConnection tableConnection) : base(tableConnection)
    {
    }

    protected override void HandleInternal(BinaryReader reader)
    {
        base.HandleInternal(reader);

        BoardMessage boardMessage = new BoardMessage();
        boardMessage.Deserialize(reader);
        this.GameTableLogic.UpdateFromBoardMessage(boardMessage);
    }
}

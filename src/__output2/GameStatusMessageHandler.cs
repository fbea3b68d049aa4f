/*
 * Deserializes a standalone game status block from a table message and applies it to the table
 * logic.
 */
using System.IO;

public class GameStatusMessageHandler : TableConnectionMessageHandler
{
    public GameStatusMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
        base.HandleInternal(reader);
        GameInterfaceStatus gameInterfaceStatus = new GameInterfaceStatus();
        gameInterfaceStatus.Deserialize(reader);
        this.GameTableLogic.UpdateFromGameInterfaceStatus(gameInterfaceStatus);
	}
}

/*
 * Deserializes a standalone game query block from a table message and passes it to the table
 * logic.
 */
using System.IO;

public class GameQueryMessageHandler : TableConnectionMessageHandler
{
    public GameQueryMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
        base.HandleInternal(reader);
        GameInterfaceQuery gameInterfaceQuery = new GameInterfaceQuery();
        gameInterfaceQuery.Deserialize(reader);
        this.GameTableLogic.UpdateFromGameInterfaceQuery(gameInterfaceQuery);
	}
}

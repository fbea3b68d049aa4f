/*
 * Handles a combined table game message: it deserializes one GameInterface and applies its config,
 * query and status parts to the table logic, in that order.
 */
using System.IO;

public class GameMessageHandler : TableConnectionMessageHandler
{
    public GameMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
        base.HandleInternal(reader);
        GameInterface gameInterface = new GameInterface();
        gameInterface.Deserialize(reader);
        // Config is applied before query and status; the separate query and status handlers each
        // apply just one part.
        this.GameTableLogic.UpdateFromGameInterfaceConfig(gameInterface.Config);
        this.GameTableLogic.UpdateFromGameInterfaceQuery(gameInterface.Query);
        this.GameTableLogic.UpdateFromGameInterfaceStatus(gameInterface.Status);
	}
}

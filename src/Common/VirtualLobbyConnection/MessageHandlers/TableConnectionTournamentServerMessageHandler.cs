/*
 * Updates the table's tournament prize and status from a TournamentConfigServer.
 */
using System.IO;

public class TableConnectionTournamentServerMessageHandler : TableConnectionMessageHandler
{
	public TableConnectionTournamentServerMessageHandler(TableConnection connection)
		: base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		// A leading int is skipped before the structure; without this read every following field
		// would be misaligned.
		reader.ReadInt32();
		TournamentConfigServer tournamentConfigServer = new TournamentConfigServer();
		tournamentConfigServer.Deserialize(reader);
		GameTableLogic.UpdateTournamentPrize(tournamentConfigServer.PotTotal);
		GameTableLogic.UpdateTournamentStatus(tournamentConfigServer.Status);
	}
}

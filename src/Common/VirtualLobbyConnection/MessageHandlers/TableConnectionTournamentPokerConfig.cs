/*
 * Deserializes one TournamentPokerConfig from a table connection message and passes it to
 * TournamentsManager.
 */
using System.IO;

public class TableConnectionTournamentPokerConfig : TableConnectionMessageHandler
{
	public TableConnectionTournamentPokerConfig(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		TournamentPokerConfig tournamentPokerConfig = new TournamentPokerConfig();
		tournamentPokerConfig.Deserialize(reader);
		Singleton<TournamentsManager>.Instance.UpdateFromTournamentPokerConfig(tournamentPokerConfig);
	}
}

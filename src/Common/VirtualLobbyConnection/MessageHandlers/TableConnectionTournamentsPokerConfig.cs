/*
 * Reads a count-prefixed list of TournamentPokerConfig records and applies each to
 * TournamentsManager as it is read. A count of zero or less updates nothing.
 */
using System.IO;

public class TableConnectionTournamentsPokerConfig : TableConnectionMessageHandler
{
	public TableConnectionTournamentsPokerConfig(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			TournamentPokerConfig tournamentPokerConfig = new TournamentPokerConfig();
			tournamentPokerConfig.Deserialize(reader);
			Singleton<TournamentsManager>.Instance.UpdateFromTournamentPokerConfig(tournamentPokerConfig);
		}
	}
}

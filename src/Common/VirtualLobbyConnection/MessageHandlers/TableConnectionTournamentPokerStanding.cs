/*
 * Reads tournament standings and stores them in TournamentsManager under the table's current
 * TournamentID.
 */
using System.IO;

public class TableConnectionTournamentPokerStanding : TableConnectionMessageHandler
{
	public TableConnectionTournamentPokerStanding(TableConnection tableConnection)
		: base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);
		// Without a GameTableLogic, the standings payload is left unread.
		if (GameTableLogic != null)
		{
			int tournamentID = GameTableLogic.TournamentID;
			TournamentPokerStandings tournamentPokerStandings = new TournamentPokerStandings();
			tournamentPokerStandings.Deserialize(reader);
			Singleton<TournamentsManager>.Instance.UpdateFromTournamentPokerStandings(tournamentID, tournamentPokerStandings);
		}
	}
}

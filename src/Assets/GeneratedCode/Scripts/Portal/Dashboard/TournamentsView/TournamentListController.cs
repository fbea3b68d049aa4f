/// <summary>
/// Changes TournamentListModel navigation state and calls its Update action so the list rebuilds.
/// SetSelected only stores the ID. GoToSatellites lists one tournament's satellites with no
/// preselection. GoToMainTournament returns to the events or sit-and-go filter that matches the
/// tournament, and selects it.
/// </summary>
public class TournamentListController<TModel> : Controller<TModel> where TModel : TournamentListModel
{
    public void SetSelected(int tournamentId)
    {
        this.Model.TournamentIdToSelect = tournamentId;
    }

    public void GoToSatellites(int tournamentId)
    {
        this.Model.TournamentIdToSelect = -1;
        this.Model.MainTournamentId = tournamentId;

        if (this.Model.Update != null)
        {
            this.Model.Update();
        }
    }

    public void GoToMainTournament(int tournamentId)
    {
        this.Model.TournamentIdToSelect = tournamentId;
        this.Model.MainTournamentId = -1;
        this.Model.Filter = TournamentsManager.Instance.GetTournamentData(tournamentId).IsEvent() ? TournamentsFilterType.EVENTS : TournamentsFilterType.SIT_AND_GO;

        if (this.Model.Update != null)
        {
            this.Model.Update();
        }
    }
}

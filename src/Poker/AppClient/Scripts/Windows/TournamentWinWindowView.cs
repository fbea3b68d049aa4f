/*
 * Shared controller and model for tournament win windows. CloseTable leaves the table unless
 * tournament data exists with a status before AFTER_SIGNUP, the same rule the lose window uses.
 * The model holds three podium avatars (observable, empty by default), nicknames, placement, prize
 * arrays and a heads-up flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentWinWindowController<TModel> : Controller<TModel> where TModel : TournamentWinWindowModel
{
    public void CloseTable()
    {
        int tournamentId = Singleton<TableManager>.Instance.TournamentIDFromTableGID(Model.TableGID);
        TournamentData data = Singleton<TournamentsManager>.Instance.GetTournamentData(tournamentId);

        if (data == null || data.TournamentStatus >= TournamentStatusType.AFTER_SIGNUP)
        {
            Singleton<ConnectionManager>.Instance.DisconnectFromTable(Model.TableGID);
        }
    }
}

public class TournamentWinWindowModel : Model
{
    public ObservableField<string> FirstPlayerAvatar = new ObservableField<string>(string.Empty);
    public ObservableField<string> SecondPlayerAvatar = new ObservableField<string>(string.Empty);
    public ObservableField<string> ThirdPlayerAvatar = new ObservableField<string>(string.Empty);
    public TournamentPrizeType[] PrizeTypes;
    public long[] PrizeValues;
    public string FirstPlayerNick;
    public string SecondPlayerNick;
    public string ThirdPlayerNick;
    public int Placement;
    /// <summary>
    /// When true, the third player's fields are not used by the first-place view.
    /// </summary>
    public bool HeadsUp;
    public string TableGID;
}

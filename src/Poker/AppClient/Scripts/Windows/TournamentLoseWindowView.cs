/*
 * Shown when the player is knocked out of a tournament: it displays the finishing place and passes
 * the tournament's buy-in to a special-offer panel. Both buttons close the window. Closing also
 * asks the controller to leave the table, which it does only when no tournament data is found or
 * the status is AFTER_SIGNUP or later.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentLoseWindowController<TModel> : Controller<TModel> where TModel : TournamentLoseWindowModel
{
    public void CloseTable()
    {
        int tournamentId = Singleton<TableManager>.Instance.TournamentIDFromTableGID(Model.TableGID);
        TournamentData data = Singleton<TournamentsManager>.Instance.GetTournamentData(tournamentId);

        // The check depends on the declared order of TournamentStatusType values. Missing data
        // counts as finished.
        if (data == null || data.TournamentStatus >= TournamentStatusType.AFTER_SIGNUP)
        {
            Singleton<ConnectionManager>.Instance.DisconnectFromTable(Model.TableGID);
        }
    }
}

public class TournamentLoseWindowModel : Model
{
    public int Placement;
    public string TableGID;
}

public class TournamentLoseWindowView : BaseWindowView<TournamentLoseWindowModel, TournamentLoseWindowController<TournamentLoseWindowModel>>
{
    [SerializeField]
    private GradientButtonInstantiator _okButton;
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Text _placementText;
    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;

    protected override void Awake()
    {
        base.Awake();
        _closeButton.onClick.AddListener(CloseWindow);
        _okButton.OnClick.AddListener(CloseWindow);
    }

    /// <summary>
    /// The base close runs first, then the disconnect check, so every path that closes the window
    /// also tries to leave the table.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        Controller.CloseTable();
    }

    protected override void Bind()
    {
        base.Bind();
        _placementText.text = Model.Placement.ToString();

        TournamentData tournamentData = Singleton<TournamentsManager>.Instance.GetTournamentData(Singleton<TableManager>.Instance.TournamentIDFromTableGID(Model.TableGID));
        // With no tournament data, the offer panel's buy-in is left unchanged.
        if (tournamentData != null)
        {
            _specialOfferWindowPanel.UpdateBuyIn(tournamentData.BuyIn);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _closeButton.onClick.RemoveListener(CloseWindow);
        _okButton.OnClick.RemoveListener(CloseWindow);
    }
}

/*
 * Info panel for one table. In Awake it registers itself with the TablesView above it. It then
 * shows the stakes whenever TableGID changes, and shows the tournament prize and status. Both the
 * prize and the status handler refresh the tournament name, because the name has no change event
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableInfoView : View<TableInfoModel, EmptyController<TableInfoModel>>
{
    [SerializeField]
    private Text _stakesText;
    [SerializeField]
    private Text _tournamentNameText;
    [SerializeField]
    private Text _tournamentPrizeText;
    [SerializeField]
    private Text _tournamentStatusText;

    protected override void Awake()
    {
        base.Awake();
        // A TablesView must be present on this object or on an ancestor.
        gameObject.GetComponentInParent<TablesView>().SetTableInfoView(this);
    }

    protected override void Bind()
    {
        base.Bind();
        // The listener ignores the new ID and formats the blinds as "small/big". For example,
        // blinds of 50 and 100 show "50/100".
        Model.TableGID.AddListener(value => _stakesText.text = Model.SmallBlind + "/" + Model.BigBlind, true);
        Model.TournamentPrize.AddListener(OnTournamentPrizeChanged, true);
        Model.TournamentStatus.AddListener(OnTournamentStatusChanged, true);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.TableGID.RemoveAllListeners(this);
        Model.TournamentPrize.RemoveAllListeners(this);
        Model.TournamentStatus.RemoveAllListeners(this);
    }

    private void OnTournamentPrizeChanged(ulong prize)
    {
        _tournamentNameText.text = Model.TournamentName ?? string.Empty;
        // A zero prize blanks the label instead of showing "0".
        _tournamentPrizeText.text = prize > 0 ? prize.ToString() : string.Empty;
    }

    private void OnTournamentStatusChanged(TournamentStatusType status)
    {
        _tournamentNameText.text = Model.TournamentName ?? string.Empty;
        // NONE blanks the label. Any other status shows its enum name.
        _tournamentStatusText.text = status == TournamentStatusType.NONE ? string.Empty : status.ToString();
    }
}

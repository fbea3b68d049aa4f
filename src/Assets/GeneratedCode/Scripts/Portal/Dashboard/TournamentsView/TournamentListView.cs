/*
 * Runs the tournaments list and its details panel. Bind uses the model from
 * DashboardModelsContainer, subscribes to TournamentsManager add, change and remove events, the
 * model's Update action and the panel's satellite navigation, then builds the list. Each rebuild
 * fetches either one tournament's satellites or the filtered tournaments, reuses pooled row views,
 * requests missing details, and restores or picks a selection for the rows and the panel.
 * Navigation goes through the controller, which edits the model and calls Update, which leads back
 * to a rebuild and a scroll to the selected row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListView : View<TournamentListModel, TournamentListController<TournamentListModel>>
{
    [SerializeField]
    private TournamentDetailsPanel _tournamentDetailsPanel;
    [SerializeField]
    private ScrollRect _tournamentsListScrollRect;
    [SerializeField]
    private TournamentListItemView _tournamentItemViewPrefab;
    [SerializeField]
    private Image _shadow;

    /// <summary>
    /// Pooled row views; the pool grows to the largest list seen, and extra rows are hidden rather
    /// than destroyed.
    /// </summary>
    private List<TournamentListItemView> _items = new List<TournamentListItemView>();
    /// <summary>
    /// Models currently shown, in row order; the list is replaced on each rebuild.
    /// </summary>
    private List<TournamentsViewListItemModel> _tournaments = new List<TournamentsViewListItemModel>();

    protected override void Start()
    {
        base.Start();

        this.Model = DashboardModelsContainer.Instance.TournamentListModel;
    }

    protected override void Bind()
    {
        base.Bind();

        TournamentsManager.Instance.OnTournamentDataAdded += OnTournamentDataAdded;
        TournamentsManager.Instance.OnTournamentDataChanged += OnTournamentDataChanged;
        TournamentsManager.Instance.OnTournamentDataRemoved += OnTournamentDataRemoved;
        this.Model.Update += OnUpdate;
        this._tournamentDetailsPanel.OnShowSatellites += OnShowSatellites;
        this._tournamentDetailsPanel.OnShowMainTournament += OnShowMainTournament;

        UpdateTournamentList();
    }

    protected override void Unbind()
    {
        base.Unbind();

        this.Model.Update -= OnUpdate;

        if (TournamentsManager.Instance != null)
        {
            TournamentsManager.Instance.OnTournamentDataAdded -= OnTournamentDataAdded;
            TournamentsManager.Instance.OnTournamentDataChanged -= OnTournamentDataChanged;
            TournamentsManager.Instance.OnTournamentDataRemoved -= OnTournamentDataRemoved;
        }

        this._tournamentDetailsPanel.OnShowSatellites -= OnShowSatellites;
        this._tournamentDetailsPanel.OnShowMainTournament -= OnShowMainTournament;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Row click handlers are removed here rather than in Unbind because rows are kept across
        // rebinds.
        foreach (var listItem in this._items)
        {
            listItem.OnTournamentClick -= OnTournamentClick;
        }
    }

    private void OnShowMainTournament(int tournamentId)
    {
        this.Controller.GoToMainTournament(tournamentId);
    }

    private void OnShowSatellites(int tournamentId)
    {
        this.Controller.GoToSatellites(tournamentId);
    }

    private void OnUpdate()
    {
        UpdateTournamentList();
        // Scrolling runs as a coroutine on the global runner so it can wait a frame for the new
        // layout; FindIndex gives the row of the tournament to select.
        GlobalCoroutineRunner.Instance.StartCoroutine(ScrollToIndex(this._items.FindIndex(x => x.Model != null && x.Model.TournamentID == this.Model.TournamentIdToSelect)));
    }

    private void OnTournamentDataAdded(TournamentData tournamentData)
    {
        UpdateTournamentList();
    }

    private void OnTournamentDataChanged(TournamentData tournamentData)
    {
        var tournamentModel = this.GetTournament(tournamentData.TournamentID);
        if (tournamentModel != null)
        {
            // Changes update the existing model in place without rebuilding the list; the panel is
            // reassigned only when it shows this tournament.
            tournamentModel.UpdateFromTournamentData(tournamentData);
            if (this._tournamentDetailsPanel.TournamentDetails != null && this._tournamentDetailsPanel.TournamentDetails.TournamentID == tournamentModel.TournamentID)
            {
                this._tournamentDetailsPanel.TournamentDetails = tournamentModel;
            }
        }
    }

    private void OnTournamentDataRemoved(TournamentData tournamentData)
    {
        UpdateTournamentList();
    }

    private void UpdateTournamentList()
    {
        // A MainTournamentId other than -1 means satellites mode, which ignores the filter.
        var tournamentList = (this.Model.MainTournamentId != -1 ? TournamentsViewUtilities.GetSatellitesForTournament(this.Model.MainTournamentId) : TournamentsViewUtilities.GetTournaments(this.Model.Filter));

        CreateItems(tournamentList);

        // Moving the shadow to last sibling draws it over any rows that were just created.
        this._shadow.transform.SetAsLastSibling();

        UpdateFromDefaultSelection();
    }

    private void CreateItems(List<TournamentsViewListItemModel> tournaments)
    {
        foreach (var item in tournaments)
        {
            // Details are requested only for tournaments that lack them and were not in the
            // previous list, so a rebuild does not request the same tournament again.
            if (!item.DetailsReceived && this._tournaments.Find(x => x.TournamentID == item.TournamentID) == null)
            {
                TournamentsManager.Instance.RequestTournamentDetails(item.TournamentID);
            }
        }

        this._tournaments = tournaments;

        // Creates only the shortfall, e.g. 3 pooled rows and 5 tournaments create 2; with 2
        // tournaments the third row is hidden below.
        int newElementsCount = this._tournaments.Count - this._items.Count;
        for (int i = 0; i < newElementsCount; i++)
        {
            CreateItem();
        }

        for (int i = 0; i < this._tournaments.Count; i++)
        {
            TournamentListItemView _item = this._items[i];
            // The index is set before the model so the row's stripe colour uses its new position.
            _item.SetIndex(i);
            _item.Model = this._tournaments[i];
            _item.gameObject.SetActive(true);
        }

        for (int i = this._tournaments.Count; i < this._items.Count; i++)
        {
            TournamentListItemView _item = this._items[i];
            // Hidden rows get a null model, which their click handler checks for.
            _item.Model = null;
            _item.gameObject.SetActive(false);
        }
    }

    private void CreateItem()
    {
        var item = GameObject.Instantiate(this._tournamentItemViewPrefab.gameObject).GetComponent<TournamentListItemView>();
        this._items.Add(item);
        item.transform.SetParent(this._tournamentsListScrollRect.content.transform);
        item.transform.localScale = Vector3.one;
        item.OnTournamentClick += OnTournamentClick;
    }

    private void OnTournamentClick(TournamentsViewListItemModel item)
    {
        SetSelected(item.TournamentID);
    }

    private TournamentsViewListItemModel GetTournament(int tournamentId)
    {
        return this._tournaments.Find(x => x.TournamentID == tournamentId);
    }

    private void UpdateFromDefaultSelection()
    {
        // A stored selection that is no longer in the list is reset to -1 through the controller.
        if (this.Model.TournamentIdToSelect != -1)
        {
            this.Controller.SetSelected(GetTournament(this.Model.TournamentIdToSelect) != null ? this.Model.TournamentIdToSelect : -1);
        }

        // Without a selection the first tournament is chosen; with an empty list -1 is passed on,
        // so no row is selected and the panel gets null.
        if (this.Model.TournamentIdToSelect == -1
            && this._tournaments.Count > 0)
        {
            SetSelected(this._tournaments[0].TournamentID);
        }
        else
        {
            SetSelected(this.Model.TournamentIdToSelect);
        }
    }

    private void SetSelected(int tournamentId)
    {
        this.Controller.SetSelected(tournamentId);

        // Every row's Selected value is set, so only rows with the matching ID are highlighted.
        foreach (var item in this._tournaments)
        {
            item.Selected.Value = (item.TournamentID == tournamentId);
        }

        this._tournamentDetailsPanel.TournamentDetails = this.GetTournament(tournamentId);
    }

    private IEnumerator ScrollToIndex(int index)
    {
        // Waits a frame so the layout has sized the rebuilt content before heights are read.
        yield return null;

        float contentHeight = this._tournamentsListScrollRect.content.GetComponent<RectTransform>().rect.height;
        float viewHeight = this._tournamentsListScrollRect.viewport.GetComponent<RectTransform>().rect.height;
        float itemHeight = this._tournamentItemViewPrefab.GetComponent<RectTransform>().rect.height;
        float spacing = this._tournamentsListScrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;

        // Converts the row offset into a fraction of the scrollable height; e.g. index 5, item 40,
        // spacing 10, content 1000 and view 500 give 5 × 50 / 500 = 0.5.
        float newValue = index * ((itemHeight + spacing) / (contentHeight - viewHeight));

        // A normalized position of 1 is the top, so the fraction is subtracted from it.
        this._tournamentsListScrollRect.verticalNormalizedPosition = 1.0f - newValue;
    }
}

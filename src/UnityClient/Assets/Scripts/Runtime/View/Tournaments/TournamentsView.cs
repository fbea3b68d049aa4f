/*
 * Drives the tournaments lobby screen: a scrolling list of promoted or special tournaments, plus
 * sit-and-go, events and take-seat buttons. Start subscribes to TournamentsManager events and
 * OnDestroy unsubscribes them. Data added or removed rebuilds the list and button states, while a
 * data change only refreshes a model already on screen. List rows come from a pool of item views
 * that only grows; surplus rows are hidden and their model cleared. A swipe on the attached
 * SwipeableView turns off vertical scrolling while it moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentsView : MonoBehaviour
{
    [SerializeField]
    private GameObject _bigSitAndGoPanel;
    [SerializeField]
    private GameObject _smallSitAndGoPanel;
    [SerializeField]
    private GameObject _takeSeatPanel;
    [SerializeField]
    private VerticalLayoutGroup _tournamentsList;
    [SerializeField]
    private TournamentsViewListItemView _tournamentButtonPrefab;
    [SerializeField]
    private Button _bigSitAndGoButton;
    [SerializeField]
    private Button _smallSitAndGoButton;
    [SerializeField]
    private Button _takeSeatButton;
    [SerializeField]
    private Button _eventsButton;
    [SerializeField]
    private LocalizableText _takeSeatLocalizableText;
    [SerializeField]
    private ScrollRect _scrollRect;
    /// <summary>
    /// Passed unchanged to TournamentsViewUtilities.GetPromotedOrSpecialTournaments each time the
    /// list is rebuilt.
    /// </summary>
    [SerializeField]
    private int _minimumSpecialTournaments = 3;

    /// <summary>
    /// Pooled row views; the first _special.Count entries are active and match _special by index,
    /// and any rest are inactive.
    /// </summary>
    private List<TournamentsViewListItemView> _items = new List<TournamentsViewListItemView>();
    /// <summary>
    /// Models from the last rebuild; CreateItems also checks it to avoid requesting details again
    /// for a tournament that was already listed.
    /// </summary>
    private List<TournamentsViewListItemModel> _special = new List<TournamentsViewListItemModel>();

    private void Start()
    {
        _bigSitAndGoButton.onClick.AddListener(OnSitAndGoClick);
        _smallSitAndGoButton.onClick.AddListener(OnSitAndGoClick);
        _eventsButton.onClick.AddListener(OnEventsClick);
        _takeSeatButton.onClick.AddListener(OnTakeSeatClick);

        TournamentsManager.Instance.OnTournamentDataAdded += OnTournamentDataAdded;
        TournamentsManager.Instance.OnTournamentDataChanged += OnTournamentDataChanged;
        TournamentsManager.Instance.OnTournamentDataRemoved += OnTournamentDataRemoved;

        // All three hero-state events share one handler because each only needs the take-seat
        // count recomputed.
        TournamentsManager.Instance.OnHeroTournamentStateAdded += OnHeroTournamentStateChanged;
        TournamentsManager.Instance.OnHeroTournamentStateChanged += OnHeroTournamentStateChanged;
        TournamentsManager.Instance.OnHeroTournamentStateRemoved += OnHeroTournamentStateChanged;

        TournamentsManager.Instance.OnTournamentsSingedChanged += OnTournamentsSignedChanged;
        TournamentsManager.Instance.OnTournamentsStartedChanged += OnTournamentsStartedChanged;

        // Events report only later changes, so the initial state is computed here once the
        // subscriptions are in place.
        UpdateTakeSeatButtonState();
        UpdateSpecialTournamentList();
        UpdateButtonsState();

        // Requires a SwipeableView on the same GameObject; without one this line throws.
        SwipeableView swipeableView = GetComponent<SwipeableView>();
        swipeableView.OnMove += OnMove;
    }

    private void OnDestroy()
    {
        _bigSitAndGoButton.onClick.RemoveListener(OnSitAndGoClick);
        _smallSitAndGoButton.onClick.RemoveListener(OnSitAndGoClick);
        _eventsButton.onClick.RemoveListener(OnEventsClick);
        _takeSeatButton.onClick.RemoveListener(OnTakeSeatClick);

        // Unlike Start, Instance is null-checked here, so the rest of teardown still runs when no
        // manager exists.
        if (TournamentsManager.Instance != null)
        {
            TournamentsManager.Instance.OnTournamentDataAdded -= OnTournamentDataAdded;
            TournamentsManager.Instance.OnTournamentDataChanged -= OnTournamentDataChanged;
            TournamentsManager.Instance.OnTournamentDataRemoved -= OnTournamentDataRemoved;

            TournamentsManager.Instance.OnHeroTournamentStateAdded -= OnHeroTournamentStateChanged;
            TournamentsManager.Instance.OnHeroTournamentStateChanged -= OnHeroTournamentStateChanged;
            TournamentsManager.Instance.OnHeroTournamentStateRemoved -= OnHeroTournamentStateChanged;

            TournamentsManager.Instance.OnTournamentsSingedChanged -= OnTournamentsSignedChanged;
            TournamentsManager.Instance.OnTournamentsStartedChanged -= OnTournamentsStartedChanged;
        }

        SwipeableView swipeableView = GetComponent<SwipeableView>();
        swipeableView.OnMove -= OnMove;
    }

    private void OnMove(bool move)
    {
        // True while a swipe moves, so vertical scrolling is off and the two gestures don't act
        // together.
        _scrollRect.vertical = !move;
    }

    private void OnSitAndGoClick()
    {
        // Passes -1 where a row click passes that row's tournament ID.
        ViewsManager.Instance.ShowTournamentListView(TournamentsFilterType.SIT_AND_GO, -1);
    }

    private void OnEventsClick()
    {
        ViewsManager.Instance.ShowTournamentListView(TournamentsFilterType.EVENTS, -1);
    }

    private void OnTakeSeatClick()
    {
        // Issues one ConnectToTournament per ready ID; an empty list does nothing.
        List<int> readyTournaments = TournamentsManager.Instance.GetTournamentsReadyToTakeSeat();
        foreach (int tournamentId in readyTournaments)
        {
            ConnectionManager.Instance.ConnectToTournament(tournamentId);
        }
    }

    private void UpdateSpecialTournamentList()
    {
        CreateItems(TournamentsViewUtilities.GetPromotedOrSpecialTournaments(_minimumSpecialTournaments));
    }

    /// <summary>
    /// Details are requested only for models lacking them that weren't in the previous list, so
    /// this must run before _special is replaced.
    /// </summary>
    private void CreateItems(List<TournamentsViewListItemModel> special)
    {
        foreach (TournamentsViewListItemModel model in special)
        {
            if (!model.DetailsReceived)
            {
                if (_special.Find(x => x.TournamentID == model.TournamentID) == null)
                {
                    TournamentsManager.Instance.RequestTournamentDetails(model.TournamentID);
                }
            }
        }

        _special = special;

        // Negative when the pool is already larger, so nothing is created; e.g. 5 rows and 3
        // models gives -2, and rows 3 and 4 are hidden by the last loop.
        int createCount = _special.Count - _items.Count;
        for (int i = 0; i < createCount; i++)
        {
            CreateItem();
        }

        for (int i = 0; i < _special.Count; i++)
        {
            TournamentsViewListItemView item = _items[i];
            item.SetIndex(i);

            // A row keeps its existing model instance when the ID is unchanged and only signals it
            // to redraw; a new instance is assigned only when the tournament at that index
            // differs.
            if (item.Model == null ||
                item.Model.TournamentID != _special[i].TournamentID)
            {
                item.Model = _special[i];
            }
            else
            {
                item.Model.Update.ForceValue = true;
            }

            item.gameObject.SetActive(true);
        }

        for (int i = _special.Count; i < _items.Count; i++)
        {
            TournamentsViewListItemView item = _items[i];
            // Clearing the model makes the next reuse of this row take the reassignment branch
            // above.
            item.Model = null;
            item.gameObject.SetActive(false);
        }
    }

    private void CreateItem()
    {
        // Rows are instantiated unparented and then moved under the layout group.
        TournamentsViewListItemView newItem = Instantiate(_tournamentButtonPrefab.gameObject).GetComponent<TournamentsViewListItemView>();
        _items.Add(newItem);

        newItem.transform.SetParent(_tournamentsList.transform);
        // SetParent keeps world scale by default, so local scale is reset for the row to fit the
        // layout.
        newItem.transform.localScale = Vector3.one;
    }

    private void UpdateTakeSeatButtonState()
    {
        // Runs from several event handlers; an exception is logged rather than passed back to the
        // caller, leaving panels as far as they got.
        try
        {
            int readyTournamentsCount = TournamentsManager.Instance.GetTournamentsReadyToTakeSeatCount();
            bool readyTournamentsExist = readyTournamentsCount > 0;

            // The big sit-and-go panel and the small panel plus take-seat panel are mutually
            // exclusive; e.g. a count of 2 hides the big panel, shows the other two and sets text
            // parameter 0 to "2".
            _bigSitAndGoPanel.SetActive(!readyTournamentsExist);
            _smallSitAndGoPanel.SetActive(readyTournamentsExist);
            _takeSeatPanel.SetActive(readyTournamentsExist);
            if (readyTournamentsExist)
            {
                _takeSeatLocalizableText.SetParameter(0, readyTournamentsCount.ToString());
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void UpdateButtonsState()
    {
        // Jackpot arenas don't count toward sit-and-go, and both sit-and-go buttons share one
        // interactable state.
        List<TournamentData> sitAndGoTournaments = TournamentsManager.Instance.GetTournaments().FindAll(x => x.CanShowInTournaments() && x.IsSitAndGo() && !x.IsJackpotArena());
        List<TournamentData> events = TournamentsManager.Instance.GetTournaments().FindAll(x => x.CanShowInTournaments() && x.IsEvent());

        _smallSitAndGoButton.interactable = sitAndGoTournaments.Count > 0;
        _bigSitAndGoButton.interactable = sitAndGoTournaments.Count > 0;
        _eventsButton.interactable = events.Count > 0;
    }

    private void OnTournamentDataAdded(TournamentData tournamentData)
    {
        UpdateSpecialTournamentList();
        UpdateButtonsState();
    }

    private void OnTournamentDataChanged(TournamentData tournamentData)
    {
        // Only rows currently listed are updated; a change never adds, removes or reorders rows,
        // nor changes button states.
        TournamentsViewListItemModel tournament = GetTournament(tournamentData.TournamentID);
        if (tournament != null)
        {
            tournament.UpdateFromTournamentData(tournamentData);
        }
    }

    private void OnTournamentDataRemoved(TournamentData tournamentData)
    {
        UpdateSpecialTournamentList();
        UpdateButtonsState();
    }

    private void OnHeroTournamentStateChanged(HeroTournamentState heroTournamentState)
    {
        UpdateTakeSeatButtonState();
    }

    private void OnTournamentsSignedChanged(List<int> tournamentsSinged)
    {
        UpdateTakeSeatButtonState();
    }

    private void OnTournamentsStartedChanged(List<int> tournamentsStarted)
    {
        UpdateTakeSeatButtonState();
    }

    private TournamentsViewListItemModel GetTournament(int tournamentId)
    {
        return _special.Find(x => x.TournamentID == tournamentId);
    }
}

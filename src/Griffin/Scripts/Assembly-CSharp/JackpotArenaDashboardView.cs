/*
 * Drives the jackpot arena dashboard from the selected arena type in the model. Awake finds the
 * child panels, hides both bottom panels and subscribes to the children's click events and to
 * tournament data changes; OnDestroy removes those subscriptions. Arrow clicks step the model's
 * arena type through JackpotArenaTypes, and the model listener then refreshes the two cards, the
 * coming-soon state and the bottom panel. Each arena type's config list holds the elimination
 * entry at index 0 and the arena entry at index 1. Play clicks hand the selected type to
 * JackpotArenaUtilities.PlayArena.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JackpotArenaDashboardView : View<JackpotArenaDashboardModel,
	JackpotArenaDashboardController<JackpotArenaDashboardModel>>
{
	private TicketsPanel _ticketPanel;
	private ArenaTypeMenu _arenaTypeMenu;
	private EliminationsCard _eliminationCard;
	private ArenaCard _arenaCard;
	private JackpotArenaDashboardCloseSoonPanel _closePanel;
	private JackpotArenaDashboardFreeTicketPanel _freeTicketPanel;
	private JackpotArenaDashboardComingSoonPanel _comingSoonPanel;


	[SerializeField]
	private Button _moreInfoButton;

	/// <summary>
	/// The free ticket panel always plays this type, whatever arena is selected.
	/// </summary>
	private readonly string FREE_TICKET_ARENA_TYPE = "bronze";
	/// <summary>
	/// Last arena type applied to the cards; lets OnCurrentArenaChange skip rebuilding when the
	/// same value is reported again.
	/// </summary>
	private string _actualArenaType = string.Empty;

	protected override void Awake()
	{
		base.Awake();
		// Each panel must exist under this object, because Awake and OnDestroy dereference all of
		// them without null checks.
		_ticketPanel = GetComponentInChildren<TicketsPanel>();
		_arenaTypeMenu = GetComponentInChildren<ArenaTypeMenu>();
		_eliminationCard = GetComponentInChildren <EliminationsCard>();
		_arenaCard = GetComponentInChildren<ArenaCard>();
		_freeTicketPanel = GetComponentInChildren<JackpotArenaDashboardFreeTicketPanel>();
		_closePanel = GetComponentInChildren<JackpotArenaDashboardCloseSoonPanel>();
		_comingSoonPanel = GetComponentInChildren<JackpotArenaDashboardComingSoonPanel>();

		// Both bottom panels start hidden; UpdateBottomPanel later activates exactly one of them.
		_freeTicketPanel.gameObject.SetActive(false);
		_closePanel.gameObject.SetActive(false);

		_eliminationCard.OnPlayClick += EliminationPlayClick;
		_arenaCard.OnPlayClick += ArenaPlayClick;
		_closePanel.OnClosePanel += CloseSoonClosePanel;
		_freeTicketPanel.OnClickPlay += FreeTicketPlayClick;
		_arenaTypeMenu.OnLeftArrowClick += LeftArrowClick;
		_arenaTypeMenu.OnRightArrowClick += RightArrowClick;
		_comingSoonPanel.OnCloseComingSoonPanel += CloseComingSoonPanel;
		_ticketPanel.OnTicketCountChange += TicketCountChange;

		// Subscribes to a long-lived singleton, so the matching unsubscribe in OnDestroy keeps the
		// manager from calling into a destroyed view.
		Singleton<TournamentsManager>.Instance.OnTournamentDataChanged += TournamentsDataChanged;
	}

	#region MonoBehaviour LifeCycle

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		_eliminationCard.OnPlayClick -= EliminationPlayClick;
		_arenaCard.OnPlayClick -= ArenaPlayClick;
		_closePanel.OnClosePanel -= CloseSoonClosePanel;
		_freeTicketPanel.OnClickPlay -= FreeTicketPlayClick;
		_arenaTypeMenu.OnLeftArrowClick -= LeftArrowClick;
		_arenaTypeMenu.OnRightArrowClick -= RightArrowClick;
		_comingSoonPanel.OnCloseComingSoonPanel -= CloseComingSoonPanel;
		_ticketPanel.OnTicketCountChange -= TicketCountChange;

		// The manager may already be gone during teardown, so unsubscribing is skipped then.
		if (Singleton<TournamentsManager>.Instance != null)
		{
			Singleton<TournamentsManager>.Instance.OnTournamentDataChanged -= TournamentsDataChanged;
		}
	}

	#endregion

	#region Binding

	protected override void Bind()
	{
		base.Bind();
		Model.CurrentArenaType.AddListener(OnCurrentArenaChange, true);
		_moreInfoButton.onClick.AddListener(MoreInfoClick);

	}

	protected override void Unbind()
	{
		base.Unbind();
		// Removes only the model listeners registered by this view.
		Model.CurrentArenaType.RemoveAllListeners(this);
		_moreInfoButton.onClick.RemoveAllListeners();
	}
	#endregion

	#region Jackpot Arena method
	public void TournamentsDataChanged(TournamentData tournamentData)
	{
		// The argument is not read. Both cards are refreshed from the first registered tournament
		// for each of the current type's templates, so callers may pass null.
		List<int> templates = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetTemplateIDList(Model.CurrentArenaType.Value);

		// With fewer than two templates the cards keep their current data.
		if (templates.Count < 2)
		{
			return;
		}

		TournamentData eliminationTournmanetData =
			Singleton<TournamentsManager>.Instance.GetFirstRegisteredTournamentData(templates[0]);

		TournamentData arenaTournamentData =
			Singleton<TournamentsManager>.Instance.GetFirstRegisteredTournamentData(templates[1]);
		
		_eliminationCard.RegisteredPlayerDataChange(eliminationTournmanetData);
		_arenaCard.RegisteredPlayerDataChange(arenaTournamentData);
	}


	public void EliminationPlayClick()
	{
		// Elimination entry: a paid game that is never counted as a ticket game.
		JackpotArenaUtilities.PlayArena(Model.CurrentArenaType.Value, false, true,false,
			_freeTicketPanel.IsFreeTicketAvailable(), "dashboard");
	}

	public void ArenaPlayClick()
	{
		// Counts as a ticket game when the player holds at least one ticket of this type; e.g. a
		// count of 2 makes PlayArena skip the balance check.
		JackpotArenaUtilities.PlayArena(Model.CurrentArenaType.Value, false, false,
			JackpotArenaUtilities.GetTicketCount(Model.CurrentArenaType.Value) > 0,
			_freeTicketPanel.IsFreeTicketAvailable(), "dashboard");
	}

	public void FreeTicketPlayClick()
	{
		// Free entry into the bronze arena (non-elimination) entry, reported with a free ticket
		// available.
		JackpotArenaUtilities.PlayArena(FREE_TICKET_ARENA_TYPE
			, true,
			false,
			false,
			true,
			"dashboard");
	}
	public void LeftArrowClick()
	{
		// Steps one position back in JackpotArenaTypes; e.g. with types [a, b, c] and b selected,
		// a is set. Setting Value fires OnCurrentArenaChange.
		Model.CurrentArenaType.Value = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes
			[Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(Model.CurrentArenaType.Value) - 1];
	}

	public void RightArrowClick()
	{
		Model.CurrentArenaType.Value = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes
			[Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypes.IndexOf(Model.CurrentArenaType.Value) + 1];
	}

	public void CloseComingSoonPanel()
	{
		// Ending the coming-soon countdown marks both entries of the current type active, then
		// redraws the cards and panels.
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][0].IsActive = true;
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][1].IsActive = true;
		UpdateComingSoonState();
	}

	/// <summary>
	/// Ending the close-soon countdown marks both entries inactive and sets the closing time to the
	/// starting time. With start equal to close, CheckIfClosePanel can no longer be true, so the
	/// free ticket panel returns.
	/// </summary>
	public void CloseSoonClosePanel()
	{
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
		.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][0].IsActive = false;
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][1].IsActive = false;
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][0].ClosingTimestamp = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
				.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][0].StartingTimestamp;
		Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][1].ClosingTimestamp = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
				.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][1].StartingTimestamp;
		UpdateComingSoonState();
	}

	private void TicketCountChange()
	{
		// Ticket changes can change whether each card can be played, so both cards are refreshed.
		_eliminationCard.DeactivateCardIfTicket();
		_arenaCard.UpdateArenaCardPlayButton();
	}

	private void MoreInfoClick()
	{
		Controller.GetMoreInfo();
	}

	private void OnCurrentArenaChange(string value)
	{
		// The model starts with an empty type, and that value is ignored.
		if (value != string.Empty)
		{
			// The cards are rebuilt only on a real change, but the free ticket panel is refreshed
			// on every non-empty notification.
			if (_actualArenaType != value)
			{
				_actualArenaType = value;
				_arenaTypeMenu.ChangeArena(Model.CurrentArenaType.Value);

				UpdateArenaCards();
				UpdateComingSoonState();
				TournamentsDataChanged(null);
			}
			_freeTicketPanel.UpdatePanel(value);
		}
	}

	private void UpdateArenaCards()
	{
		List<JackpotArenaConfig> listArenaConfig;
		
		// An arena type with no config leaves the cards untouched.
		if (Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaTypeConfig.TryGetValue(Model.CurrentArenaType.Value, out listArenaConfig))
		{
			if (listArenaConfig[0] != null && listArenaConfig[1] != null)
			{
				_eliminationCard.SetCurrentArenaType(Model.CurrentArenaType.Value);
				_arenaCard.SetCurrentArenaType(Model.CurrentArenaType.Value);
				_eliminationCard.UpdateCardWithAnimation(listArenaConfig[0]);
				_arenaCard.UpdateCardWithAnimation(listArenaConfig[1]);
				// Reapplies the ticket-dependent card state after the cards have been redrawn.
				TicketCountChange();
			}
		}
	}

	private void UpdateComingSoonState()
	{
		// The indexer requires a config entry for the current type; a missing key throws
		// KeyNotFoundException.
		JackpotArenaConfig eliminationConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][0];
		JackpotArenaConfig arenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel
			.JackpotArenaTypeConfig[Model.CurrentArenaType.Value][1];

		_eliminationCard.SetActiveCard(eliminationConfig.IsActive);
		_arenaCard.SetActiveCard(arenaConfig.IsActive);
		
		// Both the coming-soon panel and the bottom panel use only the arena entry (index 1).
		UpdateComingSoonPanel(arenaConfig);
		UpdateBottomPanel(arenaConfig.StartingTimestamp, arenaConfig.ClosingTimestamp);
	}


	private void UpdateComingSoonPanel(JackpotArenaConfig arenaConfig)
	{
		if (!arenaConfig.IsActive)
		{
			_comingSoonPanel.ShowPanel(arenaConfig.StartingTimestamp);
		}
		else
		{
			_comingSoonPanel.HidePanel();
		}
	}

	private void UpdateBottomPanel(long startingTimestamp, long closingTimestamp)
	{
		// Inside the open window (start ≤ now < close), the close-soon panel counts down to the
		// closing time; otherwise the free ticket panel shows.
		if (JackpotArenaUtilities.CheckIfClosePanel(startingTimestamp, closingTimestamp))
		{
			_freeTicketPanel.gameObject.SetActive(false);
			_closePanel.gameObject.SetActive(true);
			_closePanel.StartTimer(closingTimestamp);
		}
		else
		{
			// Refreshes the free ticket panel before showing it, but only when it does not report
			// itself active.
			if (!_freeTicketPanel.IsActivePanel)
			{
				_freeTicketPanel.UpdatePanel(Model.CurrentArenaType.Value);
			}
			_closePanel.gameObject.SetActive(false);
			_freeTicketPanel.gameObject.SetActive(true);
		}
	}

	#endregion
}

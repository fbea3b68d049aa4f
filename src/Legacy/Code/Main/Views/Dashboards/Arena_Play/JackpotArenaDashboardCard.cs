/*
 * Base card for the jackpot arena dashboard: it shows a prize, a play button and two bonus-point
 * badges, and flips over to show a new round. UpdateCardWithAnimation turns the card edge-on,
 * calls the virtual UpdateCardData, then turns it back. UpdateCardData refreshes the badges
 * through UpdateBonusPoints, which subclasses feed via GetBonusPointsSource and
 * GetVipBonusPointsSource. Whether the card is usable depends on two flags, a ticket game and an
 * external active flag, combined in ActivateCard. Grind-modifier and tournament-data events also
 * refresh the badges, and while no arena type is set the badges stay hidden.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JackpotArenaDashboardCard : MonoBehaviour
{
	private const float						CARD_ANIMATION_DURATION		= 0.12f;
	
	/// <summary>
	/// Raised by PlayClick; needs a subscriber before the play button is clicked.
	/// </summary>
	public Action							OnPlayClick;

	[SerializeField]
	protected Text							_prize;
	[SerializeField]
	protected GradientButtonInstantiator	_playButton;
	[SerializeField]
	protected GameObject					_registeredPanel;
	[SerializeField]
	protected Text							_registeredPlayers;
	[SerializeField]
	protected BonusPoints					_bonusPoints;
	[SerializeField]
	protected BonusPoints					_vipBonusPoints;
	
	/// <summary>
	/// Set through IsTicketGame; while true the card stays dimmed and locked whatever _isActiveCard
	/// holds.
	/// </summary>
	protected bool						_isTicketGame;
	protected string						_currentArenaType;

	/// <summary>
	/// Lets the first flip activate the card, which Awake hides.
	/// </summary>
	private bool							_firstRun					= true;
	protected bool							_isActiveCard				= true;

	public bool IsTicketGame
	{
		get { return _isTicketGame; }
		set
		{
			_isTicketGame				= value;
			// The card is live only when it is not a ticket game and is externally active; e.g.
			// ticket game true with active true still gives a dimmed card.
			ActivateCard(!_isTicketGame && _isActiveCard);
		}
	}

	public void SetCurrentArenaType(string arenaType)
	{
		_currentArenaType				= arenaType;
	}

	public void SetActiveCard(bool activeCard)
	{
		_isActiveCard					= activeCard;
		ActivateCard(!_isTicketGame && _isActiveCard);
	}

	protected void Awake()
	{
		_prize.text						= string.Empty;
		_registeredPanel.gameObject.SetActive(false);
		// The card stays hidden until the first half of its first flip completes.
		gameObject.SetActive(false);
		_playButton.OnClick.AddListener(PlayClick);
		Singleton<GrindManager>.Instance.ArenaGrindModifiers.AddListener(OnArenaGrindModifiersChanged, true);
		Singleton<TournamentsManager>.Instance.OnTournamentDataChanged += TournamentsDataChanged;
	}

	protected void OnDestroy()
	{
		_playButton.OnClick.RemoveAllListeners();
		// The singletons are null-checked because they may already be gone when this card is
		// destroyed.
		if (Singleton<GrindManager>.Instance != null)
		{
			Singleton<GrindManager>.Instance.ArenaGrindModifiers.RemoveListener(OnArenaGrindModifiersChanged);
		}
		if (Singleton<TournamentsManager>.Instance != null)
		{
			Singleton<TournamentsManager>.Instance.OnTournamentDataChanged -= TournamentsDataChanged;
		}
	}

	public void RegisteredPlayerDataChange(TournamentData tournamentData)
	{
		if (tournamentData != null)
		{
			// While registered, the play button is locked and hidden and the registered panel
			// shows the player count; null restores the button using the same combined rule as
			// ActivateCard.
			_playButton.SetInteractable(false);
			_playButton.gameObject.SetActive(false);
			_registeredPanel.SetActive(true);
			ShowRegisteredData(tournamentData.PlayersSigned, tournamentData.PlayersMax);
		}
		else
		{
			_playButton.SetInteractable(!_isTicketGame && _isActiveCard);
			_playButton.gameObject.SetActive(true);
			_registeredPanel.SetActive(false);
		}
	}

	public void ActivateCard(bool active)
	{
		// A hidden play button stays non-interactable even when active is true, so a card showing
		// the registered panel can't be played.
		_playButton.SetInteractable(active && _playButton.gameObject.activeSelf);
		var cardGroup					= GetComponent<CanvasGroup>();
		// Needs a CanvasGroup on the same object; inactive cards fade to 0.4 alpha over 0.25 s.
		cardGroup.DOFade(active ? 1f : 0.4f, 0.25f);
	}

	public void UpdateCardWithAnimation(JackpotArenaConfig jackpotArenaConfigRound)
	{
		var rotation					= transform.rotation.eulerAngles;
		rotation.y						= 90f;
		// First half of the flip: rotate to 90° on Y in 0.12 s so the card is edge-on when its
		// data changes.
		transform.DOLocalRotate(rotation, CARD_ANIMATION_DURATION).SetEase(Ease.Linear).OnComplete(() =>
		                                                                                               {
			                                                                                               if (_firstRun)
			                                                                                               {
				                                                                                               gameObject.SetActive(true);
				                                                                                               _firstRun = false;
			                                                                                               }
			                                                                                               // Data is swapped while the card is edge-on, so the
			                                                                                               // change is not seen mid-flip.
			                                                                                               UpdateCardData(jackpotArenaConfigRound);
			                                                                                               var newRotation					= transform.rotation.eulerAngles;
			                                                                                               // -270° is the same orientation as 90°, so the
			                                                                                               // zero-duration jump shows no change; the last 0.12
			                                                                                               // s tween brings the card to -360°, which faces the
			                                                                                               // same way as 0°.
			                                                                                               newRotation.y					= -270f;
			                                                                                               transform.DOLocalRotate(newRotation,
			                                                                                                                       0f);
			                                                                                               newRotation.y					= -360f;
			                                                                                               transform.DOLocalRotate(newRotation, CARD_ANIMATION_DURATION).SetEase(Ease.Linear);
		                                                                                               });
	}

	protected virtual void UpdateCardData(JackpotArenaConfig jackpotArenaConfigRound)
	{
		UpdateBonusPoints();
	}

	protected virtual void PlayClick()
	{
		OnPlayClick();
	}

	protected virtual void UpdateBonusPoints()
	{
		// With no arena type set, both badges are zeroed and hidden.
		if (string.IsNullOrEmpty(_currentArenaType))
		{
			_bonusPoints.SetValue(0);
			_bonusPoints.gameObject.SetActive(false);
			_vipBonusPoints.SetValue(0);
			_vipBonusPoints.gameObject.SetActive(false);
			return;
		}

		var index						= -1;

		// Maps the arena type to a slot in the points array: bronze 0, silver 1, golden 2.
		switch (_currentArenaType)
		{
			case "bronze"						: index = 0; break;
			case "silver"						: index = 1; break;
			case "golden"						: index = 2; break;
		}

		var source						= GetBonusPointsSource();
		var value						= (long)0;
		
		// A null or too-short array leaves the value at 0; e.g. "golden" with a two-entry array
		// shows no badge, while "silver" with {10, 25, 40} shows 25.
		if (source != null && source.Length > index)
		{
			value						= source[index];
		}
		
		_bonusPoints.SetValue(value);
		// Each badge is shown only for a non-zero value.
		_bonusPoints.gameObject.SetActive(value != 0);

		var vipValue					= GetVipBonusPointsSource();
		_vipBonusPoints.SetValue(vipValue);
		_vipBonusPoints.gameObject.SetActive(vipValue != 0);
	}

	/// <summary>
	/// The default sources give no points, so a plain base card always hides both badges.
	/// </summary>
	protected virtual long[] GetBonusPointsSource()
	{
		return null;
	}

	protected virtual long GetVipBonusPointsSource()
	{
		return 0;
	}

	private void ShowRegisteredData(int playersSigned, int playersMax)
	{
		// E.g. 12 signed of 50 gives "12 / 50", passed as parameter 0 of the localized text under
		// _registeredPlayers.
		var playersString				= playersSigned + " / " + playersMax;
		_registeredPlayers.GetComponentInChildren<LocalizableText>().SetParameter(0, playersString);
	}

	private void OnArenaGrindModifiersChanged(ArenaModifiers arenaModifiers)
	{
		UpdateBonusPoints();
	}

	private void TournamentsDataChanged(TournamentData tournamentData)
	{
		UpdateBonusPoints();
	}
}

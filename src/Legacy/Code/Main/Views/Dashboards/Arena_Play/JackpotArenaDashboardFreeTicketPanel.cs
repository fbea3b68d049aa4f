/*
 * Shows, for the current arena type, either a free-ticket play button or a no-ticket label.
 * UpdatePanel checks the model's bonus config for that type. If one exists it asks how long until
 * the free ticket is ready, then shows either a clock icon with a countdown or a ticket icon with
 * a start label. The countdown runs on the global coroutine runner and unlocks the button when it
 * ends. Clicking play removes three local notifications for the arena type before raising
 * OnClickPlay.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class JackpotArenaDashboardFreeTicketPanel: MonoBehaviour
{
	[SerializeField] private			Sprite					_clockSprite;
	[SerializeField] private			Sprite					_ticketSprite;
	
	[SerializeField] private			GradientButtonInstantiator	_freeTicketPlayButton;
	[SerializeField] private			LocalizableText			_panelLabel;
	[SerializeField] private			LocalizableText			_noTicketLabel;

	public Action						OnClickPlay;

	private Coroutine					_countDown;
	/// <summary>
	/// False while a countdown runs; true once the ticket is ready, set either directly by
	/// UpdatePanel or when the countdown ends.
	/// </summary>
	private bool						_freeTicketAvailable;

	private	string						_currentArena;

	/// <summary>
	/// Set to true once an arena type with a bonus config is shown; this class only ever sets it to
	/// true.
	/// </summary>
	public bool IsActivePanel;

	protected void Awake()
	{
		_freeTicketPlayButton.OnClick.AddListener(FreeTicketPlayClick);
		_noTicketLabel.gameObject.SetActive(false);
	}

	protected void OnDestroy()
	{
		_freeTicketPlayButton.OnClick.RemoveAllListeners();
	}

	#region public

	public bool IsFreeTicketAvailable()
	{
		return _freeTicketAvailable;
	}

	public void UpdatePanel(string currentArena)
	{
		_currentArena					= currentArena;

		if (CheckIfBonus())
		{
			_noTicketLabel.gameObject.SetActive(false);
			_freeTicketPlayButton.gameObject.SetActive(true);
			_panelLabel.gameObject.SetActive(true);
			// E.g. arena "silver" gives the label ID "IDS_FREE_SILVER"; the invariant culture
			// keeps the uppercasing independent of the device locale.
			_panelLabel.IDS					= "IDS_FREE_" + currentArena.ToUpper(CultureInfo.InvariantCulture);
			IsActivePanel					= true;

			var bonusReadyTimestampLeft		= JackpotArenaUtilities.GetTimeLeftToFreeTicket(currentArena);

			if (bonusReadyTimestampLeft > 0)
			{
				_freeTicketAvailable		= false;
				ShowPanelWithTimer();
				// Any earlier countdown is stopped first, so repeated UpdatePanel calls never
				// leave two timers writing to the button.
				StopFreeTicketTimer();
				_countDown					= Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(UpdateFreeTimer(bonusReadyTimestampLeft));
			}
			else if (!_freeTicketAvailable)
			{
				// Reached only when the ticket is ready and not yet marked ready, so a ready panel
				// is not redrawn on every update.
				_freeTicketAvailable		= true;
				ShowPanelWithPlayButton();
			}
		}
		else
		{
			// Without a bonus config for the arena type, the button and label are hidden and only
			// the no-ticket label shows.
			_freeTicketPlayButton.gameObject.SetActive(false);
			_panelLabel.gameObject.SetActive(false);
			_noTicketLabel.gameObject.SetActive(true);
			_noTicketLabel.IDS				= "IDS_NO_FREE_TICKET";
		}
	}

	#endregion public
	#region private

	private bool CheckIfBonus()
	{
		// Whether the bonus config holds an entry for the arena type, not what that entry
		// contains, decides if a free ticket is offered.
		return Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaBonusTypeConfig.ContainsKey(_currentArena);
	}

	private void StopFreeTicketTimer()
	{
		if (_countDown != null)
		{
			Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_countDown);
			_countDown					= null;
		}
	}

	private IEnumerator UpdateFreeTimer(double secondsLeft)
	{
		var timeLeft					= secondsLeft;

		while (true)
		{
			if (timeLeft > 0)
			{
				// The button's right panel shows the remaining time, refreshed every frame from
				// deltaTime.
				_freeTicketPlayButton.SetRightPanelIDS(TimeUtils.ConvertTimestampToDateFormat((long) timeLeft));
				timeLeft				-= Time.deltaTime;
				yield return null;
			}
			else
			{
				StopFreeTicketTimer();
				// When the countdown ends, the ticket is marked ready and the button is unlocked.
				_freeTicketAvailable	= true;
				_freeTicketPlayButton.SetInteractable(true);
				break;
			}
		}
	}

	private void FreeTicketPlayClick()
	{
		// The three notification IDs are built from the arena type, e.g.
		// "silver_jackpotArena_free_ticket" for silver.
		Singleton<MobileNotificationsManager>.Instance.RemoveLocalNotification(_currentArena + "_jackpotArena_free_ticket");
		Singleton<MobileNotificationsManager>.Instance.RemoveLocalNotification(_currentArena + "_jackpotArena_free_ticket_reminder_8h");
		Singleton<MobileNotificationsManager>.Instance.RemoveLocalNotification(_currentArena + "_jackpotArena_free_ticket_reminder_16h");
		OnClickPlay();
	}

	private void ShowPanelWithTimer()
	{
		_freeTicketPlayButton.SetInteractable(false);
		_freeTicketPlayButton.Icon	= _clockSprite;
	}

	private void ShowPanelWithPlayButton()
	{
		_freeTicketPlayButton.SetInteractable(true);
		_freeTicketPlayButton.Icon	= _ticketSprite;
		_freeTicketPlayButton.SetRightPanelIDS("IDS_FREE_START");
	}

	#endregion private
}

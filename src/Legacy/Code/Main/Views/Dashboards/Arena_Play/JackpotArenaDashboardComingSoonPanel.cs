/*
 * Covers an arena that is not yet open, either with a countdown to its start time or with a plain
 * coming-soon text. UpdatePanel does this only for inactive configs; ShowPanel does the same for a
 * bare starting timestamp. Both fade the chosen text and the child image in. The countdown runs on
 * the global coroutine runner and raises OnCloseComingSoonPanel when it reaches zero. HidePanel
 * fades everything out and deactivates the object.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JackpotArenaDashboardComingSoonPanel: MonoBehaviour
{
	[SerializeField] private			Text					_comingSoonText;
	[SerializeField] private			Text					_openText;

	public Action						OnCloseComingSoonPanel;

	private Coroutine					_countDown;

	protected void Awake()
	{
		// Zero-duration fades make the texts and image transparent at once, so every show fades in
		// from nothing; the object starts inactive.
		_comingSoonText.DOFade(0f, 0f);
		_openText.DOFade(0f, 0f);
		GetComponentInChildren<Image>().DOFade(0f, 0f);
		gameObject.SetActive(false);
	}

	#region public

	public void UpdatePanel(JackpotArenaConfig arenaConfig)
	{
		// Active arenas leave the panel untouched, whether or not it is currently showing.
		if (!arenaConfig.IsActive)
		{
			gameObject.SetActive(true);
			var now						= TimeUtils.GetTimestampNow();

			// A start time of 0 or one already past gives the plain text with no timer; a future
			// start, e.g. 300 s ahead, starts a 300 s countdown on _openText.
			if (arenaConfig.StartingTimestamp > 0 && arenaConfig.StartingTimestamp > now)
			{
				var secondsLeft			= arenaConfig.StartingTimestamp - now;
				_countDown				= Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(UpdateComingSoonTimer(secondsLeft));
				_comingSoonText.DOFade(0f, 0f);
				_openText.DOFade(1f, 0.25f);
			}
			else
			{
				_openText.DOFade(0f, 0f);
				_comingSoonText.DOFade(1f, 0.25f);
			}

			GetComponentInChildren<Image>().DOFade(1f, 0.25f);
		}
	}

	private IEnumerator UpdateComingSoonTimer(double secondsLeft)
	{
		var timeLeft					= secondsLeft;

		while (true)
		{
			// This timer closes at 0, not below it as the close-soon timer does.
			if (timeLeft > 0)
			{
				_openText.GetComponent<LocalizableText>().SetParameter(0, TimeUtils.ConvertTimestampToDateFormat((long) timeLeft));
				timeLeft				-= Time.deltaTime;
				yield return null;
			}
			else
			{
				// Stops the stored coroutine and clears its handle before the close callback runs.
				StopFreeTicketTimer();
				CloseComingPanel();
				break;
			}
		}
	}

	private void CloseComingPanel()
	{
		OnCloseComingSoonPanel();
	}

	private void StopFreeTicketTimer()
	{
		if (_countDown != null)
		{
			Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_countDown);
			_countDown					= null;
		}
	}


	#endregion public
	#region JackpotArenaDashboardFreeTicketPanel

	internal void ShowPanel(long startingTimestamp)
	{
		gameObject.SetActive(true);
		var now								= TimeUtils.GetTimestampNow();

		if (startingTimestamp > 0 && startingTimestamp > now)
		{
			var secondsLeft					= startingTimestamp - now;
			_countDown						= Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(UpdateComingSoonTimer(secondsLeft));
			_comingSoonText.DOFade(0f, 0f);
			_openText.DOFade(1f, 0.25f);
		}
		else
		{
			_openText.DOFade(0f, 0f);
			_comingSoonText.DOFade(1f, 0.25f);
		}

		GetComponentInChildren<Image>().DOFade(1f, 0.25f);
	}

	internal void HidePanel()
	{
		_comingSoonText.DOFade(0f, 0.25f);
		_openText.DOFade(0f, 0.25f);
		GetComponentInChildren<Image>().DOFade(0f, 0.25f);
		gameObject.SetActive(false);
	}

	#endregion JackpotArenaDashboardFreeTicketPanel

}

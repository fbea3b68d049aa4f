/*
 * Shows a countdown to a closing timestamp and raises OnClosePanel once it runs out. StartTimer
 * computes the seconds left from the current timestamp. It then runs UpdateCloseSoonTimer on the
 * global coroutine runner, which subtracts each frame's deltaTime until the figure drops below
 * zero.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class JackpotArenaDashboardCloseSoonPanel: MonoBehaviour
{
	[SerializeField] private				Text		_closeText;

	public Action							OnClosePanel;

	private Coroutine						_countDown;

	public void StartTimer(long closingTimestamp)
	{
		var now								= TimeUtils.GetTimestampNow();
		// E.g. closing at 1000600 with now at 1000000 gives a 600 s countdown.
		var secondsLeft						= closingTimestamp - now;
		_countDown							= Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(UpdateCloseSoonTimer(secondsLeft));
	}

	private IEnumerator UpdateCloseSoonTimer(double secondsLeft)
	{
		var timeLeft						= secondsLeft;

		while (true)
		{
			// Time is tracked from deltaTime, not re-read from the clock; the panel closes on the
			// first negative value.
			if (timeLeft >= 0)
			{
				_closeText.GetComponent<LocalizableText>().SetParameter(0,TimeUtils.ConvertTimestampToDateFormat((long) timeLeft));
				timeLeft					-= Time.deltaTime;
				yield return null;
			}
			else
			{
				StopCloseSoonTimer();
				ClosePanel();
				break;
			}
		}
	}

	private void ClosePanel()
	{
		OnClosePanel();
	}

	private void StopCloseSoonTimer()
	{
		if (_countDown != null)
		{
			Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_countDown);
			_countDown						= null;
		}
	}
}

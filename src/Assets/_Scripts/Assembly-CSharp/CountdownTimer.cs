/*
 * Counts down to an end timestamp once per second on a shared global coroutine runner. Each tick
 * writes the remaining time to a text clock and sets a fill image to the remaining share of the
 * full start-to-end span. When the count passes zero it stops the coroutine and invokes OnEndTime.
 * Destroying the component stops the countdown early.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour
{
	public Action OnEndTime;

	[SerializeField]
	private Image _timerAnimation;

	[SerializeField]
	private Text _clock;

	private long _endTimestamp;

	private long _startTimestamp;

	private Coroutine _countDown;

	private void OnDestroy()
	{
		StopCloseSoonTimer();
	}

	/// <summary>
	/// The coroutine runs on the global runner, not on this component, so disabling this object
	/// does not halt it; StopCloseSoonTimer does, on destroy and at the end.
	/// </summary>
	public void StartTimer(long startTimestamp, long endTimestamp)
	{
		_endTimestamp = endTimestamp;
		_startTimestamp = startTimestamp;
		long timestampNow = TimeUtils.GetTimestampNow();
		// The loop subtracts one per second, so both timestamps are read as seconds.
		long secondsLeft = _endTimestamp - timestampNow;
		_countDown = Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(UpdateCloseSoonTimer(secondsLeft));
	}

	private IEnumerator UpdateCloseSoonTimer(long secondsLeft)
	{
		while (true)
		{
			// Example: start 1000, end 1060 and now 1030 give 30; the clock shows 30 and the fill
			// becomes 29/60, about 0.48. After 0 is shown the value drops to -1, the fill is left
			// as is, and OnEndTime fires on the next tick one second later. An end time already in
			// the past ends on the first step with no wait.
			if (secondsLeft >= 0L)
			{
				_clock.text = TimeUtils.ConvertTimestampToDateFormat(secondsLeft);
				secondsLeft--;
				UpdateClockFill(secondsLeft);
				yield return new WaitForSeconds(1f);
				continue;
			}
			StopCloseSoonTimer();
			EndTime();
			break;
		}
	}

	private void UpdateClockFill(double secondLeft)
	{
		// A start of zero or less leaves the fill untouched.
		if (_startTimestamp > 0 && secondLeft > 0.0)
		{
			long duration = _endTimestamp - _startTimestamp;
			_timerAnimation.fillAmount = Mathf.Min((float)secondLeft / duration);
		}
	}

	private void StopCloseSoonTimer()
	{
		if (_countDown != null)
		{
			// Stops the coroutine only when the runner instance is available, and clears the
			// handle either way.
			if (Singleton<GlobalCoroutineRunner>.Instance != null)
			{
				Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_countDown);
			}
			_countDown = null;
		}
	}

	private void EndTime()
	{
		if (OnEndTime != null)
		{
			OnEndTime();
		}
	}
}

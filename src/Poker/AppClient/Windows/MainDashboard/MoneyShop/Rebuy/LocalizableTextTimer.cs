/*
 * Counts down a number of seconds on a LocalizableText, writing the remaining whole seconds into
 * its first parameter. When zero is reached, it raises OnCountingEndAction once.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LocalizableText))]
public class LocalizableTextTimer : MonoBehaviour
{
    public Action OnCountingEndAction;

    private LocalizableText _text;
    private float _endTime;
    private long _shownSeconds = -1;
    private bool _counting;

    public void StartCounting(long seconds)
    {
        if (_text == null)
            _text = GetComponent<LocalizableText>();
        // realtimeSinceStartup does not depend on Time.timeScale, so a paused game still counts
        // down.
        _endTime = Time.realtimeSinceStartup + seconds;
        _counting = true;
        Show(seconds);
    }

    private void Update()
    {
        if (!_counting)
            return;
        // Rounding up means 2.3 s left shows 3, and 0 appears only when time is fully up.
        long left = (long)Mathf.Ceil(_endTime - Time.realtimeSinceStartup);
        if (left <= 0)
        {
            // Counting stops before the callback runs, so Update will not raise it again.
            _counting = false;
            Show(0);
            if (OnCountingEndAction != null) OnCountingEndAction();
            return;
        }
        Show(left);
    }

    private void Show(long seconds)
    {
        // The text is rewritten only when the whole-second value changes, not on every frame.
        if (seconds == _shownSeconds)
            return;
        _shownSeconds = seconds;
        _text.SetParameter(0, seconds.ToString());
    }
}

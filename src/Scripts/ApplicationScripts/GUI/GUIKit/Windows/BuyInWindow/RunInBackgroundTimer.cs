/*
 * Runs a countdown on real time through a looping one-second DOTween virtual tween, so the
 * countdown keeps going when the time scale changes. Each update reports the seconds left, and at
 * zero the tween kills itself and calls onEnd once.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RunInBackgroundTimer : MonoBehaviour
{
    public void StartTimer(float seconds, Action<float> onSecondsLeftChanged, Action onEnd)
    {
        // Starting again kills any earlier countdown on this object, so only one runs at a time.
        this.DOKill();
        float endTime = Time.realtimeSinceStartup + seconds;
        Tween tween = null;
        // The tweened value is unused. The endless loop only supplies a per-frame callback, and
        // the time left comes from the real clock.
        tween = DOVirtual.Float(0f, 1f, 1f, _ =>
        {
            float left = Mathf.Max(0f, endTime - Time.realtimeSinceStartup);
            if (onSecondsLeftChanged != null) onSecondsLeftChanged(left);
            if (left <= 0f)
            {
                tween.Kill();
                if (onEnd != null) onEnd();
            }
        }).SetLoops(-1).SetTarget(this);
    }
}

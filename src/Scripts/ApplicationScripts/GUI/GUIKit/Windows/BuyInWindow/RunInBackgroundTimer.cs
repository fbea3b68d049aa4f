using System;
using DG.Tweening;
using UnityEngine;

/// Timer measured on the real clock, so time spent with the app in the background counts too.
/// It runs as a tween on this component, so DOKill() stops it.
public class RunInBackgroundTimer : MonoBehaviour
{
    public void StartTimer(float seconds, Action<float> onSecondsLeftChanged, Action onEnd)
    {
        this.DOKill();
        float endTime = Time.realtimeSinceStartup + seconds;
        Tween tween = null;
        tween = DOVirtual.Float(0f, 1f, 1f, _ =>
        {
            float left = Mathf.Max(0f, endTime - Time.realtimeSinceStartup);
            onSecondsLeftChanged?.Invoke(left);
            if (left <= 0f)
            {
                tween.Kill();
                onEnd?.Invoke();
            }
        }).SetLoops(-1).SetTarget(this);
    }
}

/*
 * Fades a window in or out over 0.25 seconds through its CanvasGroup. Awake leaves it transparent
 * and inactive.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class DefaultWindowAnimation : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    
    protected virtual void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;

        gameObject.SetActive(false);
    }

    public void Show(Action onCompleteFunction)
    {
        gameObject.SetActive(true);
        // Kills a running fade so that a Hide started just before cannot finish later and
        // deactivate the object this Show is revealing.
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1, 0.25f).OnComplete(() =>
        {
            onCompleteFunction();
        });
    }

    public void Hide(Action onCompleteFunction)
    {
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0,0.25f).OnComplete(() =>
        {
            // The object is deactivated before the caller's callback runs.
            OnHideComplete();
            onCompleteFunction();
        });
    }

    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}

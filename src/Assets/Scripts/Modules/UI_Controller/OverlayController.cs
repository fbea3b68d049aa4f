/*
 * Fades a full-screen overlay in and out over 0.1 seconds through its CanvasGroup. It activates
 * the GameObject before fading in and deactivates it once a fade out completes, then runs the
 * caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class OverlayController : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup _canvasGroup;
	
	private EventTrigger _eventTrigger;
	private const float ANIMATION_DURATION = 0.1f;

	protected virtual void Awake()
	{
		gameObject.SetActive(false);
		_canvasGroup.alpha = 0;
		_eventTrigger = GetComponent<EventTrigger>();
	}

	public void Show(Action onCompleteFunction)
	{
		gameObject.SetActive(true);
		_canvasGroup.DOFade(1, ANIMATION_DURATION).SetEase(Ease.Linear).OnComplete(() =>
		{
			if (onCompleteFunction != null)
			{
				onCompleteFunction();
			}
		});
	}

	public void Hide(Action onCompleteFunction)
	{
		_canvasGroup.DOFade(0, ANIMATION_DURATION).SetEase(Ease.Linear).OnComplete(() =>
		{
			OnHideComplete();
			if (onCompleteFunction != null)
			{
				onCompleteFunction();
			}
		});
	}

	public void SetClickable(bool value)
	{
		// Disabling the EventTrigger stops clicks on the overlay from reaching its handlers while
		// the overlay stays visible.
		_eventTrigger.enabled = value; 
	}

	void OnHideComplete()
	{
		gameObject.SetActive(false);
	}
}

/*
 * Shows a fading message label over the table whenever the model's message text changes. A
 * non-empty message restarts a coroutine on the global runner. The coroutine fades the label in
 * and keeps it for the model's display time, optionally appending a minutes:seconds countdown. It
 * then fades the label out and resets the display time and timeout flag. An empty message fades
 * the label out at once. _messageVisible stops repeated requests in the same direction from
 * restarting the tweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameTableMessageLabelContainerView : View<GameTableMessageLabelContainerModel, EmptyController<GameTableMessageLabelContainerModel>>
{
	public const float DEFAULT_MESSAGE_DISPLAY_TIME = 1.0f;

	
	[SerializeField]
	protected GameObject _gameTableMessageLabel;

	[SerializeField]
	protected Text _gameTableMessageText;

	private bool _messageVisible = false;
	private float _messageAnimationDuration = 0.25f;
	private float _messageExpireTime;
	private IEnumerator _showMessageCoroutine;

	protected override void Bind()
	{
		base.Bind();

		Model.MessageText.AddListener(ShowMessageText, true);

	}

	protected override void Unbind()
	{
		base.Unbind();

		Model.MessageText.RemoveAllListeners(this);

		// The coroutine runs on the shared runner, not on this object, so it is stopped here. The
		// runner null check lets Unbind proceed when no runner instance exists.
		if (_showMessageCoroutine != null && Singleton<GlobalCoroutineRunner>.Instance != null)
		{
			Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_showMessageCoroutine);

			_showMessageCoroutine = null;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Both the image and the text start fully transparent, so the first fade-in starts from
		// zero. The text takes the image's RGB along with zero alpha.
		Color tmp = _gameTableMessageLabel.GetComponent<Image>().color;

		tmp.a = 0.0f;

		_gameTableMessageLabel.GetComponent<Image>().color = tmp;
		tmp.a = 0.0f;
		_gameTableMessageText.color = tmp;
	}

	private void ShowMessageText(string message)
	{
        if (!string.IsNullOrEmpty(message))
		{
			// The expiry is computed before the coroutine starts. With Time.time 10 and
			// DisplayTime 5, the message expires at 15. With DisplayTime 0, the loop exits at
			// once.
			_messageExpireTime = Time.time + Model.DisplayTime;

			// A new message replaces a running one. The old coroutine's fade-out and model reset
			// never run.
			if (_showMessageCoroutine != null)
			{
				Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_showMessageCoroutine);
				_showMessageCoroutine = null;
			}
            _showMessageCoroutine = ShowBoardMessageCoroutine(message);
            Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(_showMessageCoroutine);
		}
		else 
		{
			SetMessageState(false);
		}
	}

	private IEnumerator ShowBoardMessageCoroutine(string message)
	{
		SetMessageState(true);

		if (Model.ShowTimeout)
		{
			while (Time.time < _messageExpireTime)
			{
				// The remaining seconds are truncated, so 75.4 left gives 75, shown as "1:15". The
				// text refreshes every 0.2 seconds.
				_gameTableMessageText.text = message + " " + string.Format("{0}:{1:00}", (int)(_messageExpireTime - Time.time) / 60, (int)(_messageExpireTime - Time.time) % 60);

				yield return new WaitForSeconds(0.2f);
			}
		}
		else
		{
			_gameTableMessageText.text = message;
			while (Time.time < _messageExpireTime)
			{
				// Polls the expiry once per frame while the plain text stays shown.
				yield return null;
			}
		}

		SetMessageState(false);
		// These values are reset so that the next message must supply its own display time and
		// timeout flag.
		Model.DisplayTime = 0f;
		Model.ShowTimeout = false;
		yield return null;
	}

	private void SetMessageState(bool mode)
	{
		// DOKill stops tweens already running on each target before the new fade starts, so
		// opposite fades do not overlap.
		if (!mode && _messageVisible)
		{
			_messageVisible = false;

			_gameTableMessageLabel.GetComponent<Image>().DOKill();
			_gameTableMessageText.DOKill();

			_gameTableMessageLabel.GetComponent<Image>().DOFade(0.0f, _messageAnimationDuration);
			_gameTableMessageText.DOFade(0.0f, _messageAnimationDuration);
		}
		else if (mode && !_messageVisible)
		{
			_messageVisible = true;

			_gameTableMessageLabel.GetComponent<Image>().DOKill();
			_gameTableMessageText.DOKill();
			
			_gameTableMessageLabel.GetComponent<Image>().DOFade(1.0f, _messageAnimationDuration);
			_gameTableMessageText.DOFade(1.0f, _messageAnimationDuration);
		}
	}
}

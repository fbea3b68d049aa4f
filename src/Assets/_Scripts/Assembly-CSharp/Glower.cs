/*
 * Animates a glow image with DOTween: fade in, pulse between a start and end scale, then fade out
 * before deactivating. GlowAnimation chains these steps into one Sequence. Each public step
 * returns its tween so callers can chain it or add callbacks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Glower : MonoBehaviour
{
	[SerializeField]
	private Image _glowImage;

	[SerializeField]
	private Vector3 _startScale;

	[SerializeField]
	private Vector3 _endScale;

	private const float ANIMATION_DURATION = 0.25f;

	public void SetStartScale(Vector3 scale)
	{
		_startScale = scale;
	}

	public void SetEndScale(Vector3 scale)
	{
		_endScale = scale;
	}

	public Tween ShowGlow()
	{
		KillTweens();
		// Alpha is reset to zero first so the fade always starts from invisible.
		Color color = new Color(_glowImage.color.r, _glowImage.color.g, _glowImage.color.b, 0f);
		_glowImage.color = color;
		_glowImage.transform.localScale = _startScale;
		base.gameObject.SetActive(value: true);
		return _glowImage.DOFade(1f, 0.25f).SetEase(Ease.Linear);
	}

	/// <summary>
	/// Each loop is a 0.5 s scale toward the end scale, yoyoing back on alternate loops; -1 loops
	/// endlessly.
	/// </summary>
	public Tween Glow(int loops = -1)
	{
		_glowImage.transform.localScale = _startScale;
		base.gameObject.SetActive(value: true);
		return _glowImage.transform.DOScale(_endScale, 0.5f).SetLoops(loops, LoopType.Yoyo).SetEase(Ease.Linear);
	}

	public Tween HideGlow()
	{
		KillTweens();
		// The object is deactivated only when the fade completes, so a killed fade leaves it
		// active.
		return _glowImage.DOFade(0f, 0.25f).OnComplete(delegate
		{
			base.gameObject.SetActive(value: false);
		}).SetEase(Ease.Linear);
	}

	public Sequence GlowAnimation(int loops = -1)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(ShowGlow());
		// -1 becomes int.MaxValue so the nested tween has a finite but practically endless count.
		// HideGlow is appended only for a finite request, since an endless pulse would never
		// finish first.
		sequence.Append(Glow((loops != -1) ? loops : int.MaxValue));
		if (loops > -1)
		{
			sequence.Append(HideGlow());
		}
		return sequence;
	}

	public void OnDestroy()
	{
		KillTweens();
	}

	public void KillTweens()
	{
		_glowImage.DOKill();
		_glowImage.transform.DOKill();
	}
}

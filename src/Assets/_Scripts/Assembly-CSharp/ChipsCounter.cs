/*
 * Holds a chip amount, passes it to an animated counter display and hides its own game object
 * whenever the amount is zero.
 */
using UnityEngine;

public class ChipsCounter : MonoBehaviour
{
	[SerializeField]
	private AnimatedCounter _counterText;

	private long _counter;

	public long Counter
	{
		get
		{
			return _counter;
		}
		set
		{
			// Live changes set TargetValue on the display, while Initialize writes CurrentValue to
			// place the starting amount directly.
			_counter = value;
			_counterText.TargetValue = _counter;
			base.gameObject.SetActive(_counter != 0);
		}
	}

	public void Initialize(long value)
	{
		_counter = value;
		_counterText.CurrentValue = _counter;
		base.gameObject.SetActive(_counter != 0);
	}

	/// <summary>
	/// The count starts at zero, so the object deactivates itself on Awake until a non-zero amount
	/// is set.
	/// </summary>
	protected virtual void Awake()
	{
		Counter = 0L;
	}

	public void FlipHorizontal()
	{
		Vector3 localScale = base.transform.localScale;
		// Mirrors by negating x, so calling this twice restores the original scale.
		localScale.x *= -1f;
		base.transform.localScale = localScale;
		_counterText.transform.localScale = localScale;
	}
}

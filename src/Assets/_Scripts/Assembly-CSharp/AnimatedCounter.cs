/*
 * Animates a Text label toward a new target over a fixed duration, showing numbers with thousands
 * separators. Setting CurrentValue jumps at once, while setting TargetValue starts a linear count
 * that Update advances each frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AnimatedCounter : MonoBehaviour
{
    [SerializeField]
    private float _duration = 1f;

    private Text _text;
    private long _currentValue;
    private long _startValue;
    private long _targetValue;
    private float _elapsed;

    public long CurrentValue
    {
        get { return _currentValue; }
        set
        {
            _currentValue = _startValue = _targetValue = value;
            UpdateText();
        }
    }

    public long TargetValue
    {
        get { return _targetValue; }
        set
        {
            // Update does not run while disabled, so the value is applied at once instead of
            // animating.
            if (!isActiveAndEnabled)
            {
                CurrentValue = value;
                return;
            }
            // Starts from the value currently shown, so retargeting mid-animation continues
            // without a jump.
            _startValue = _currentValue;
            _targetValue = value;
            _elapsed = 0f;
            if (value == _currentValue)
                UpdateText();
        }
    }

    private void Update()
    {
        if (_currentValue == _targetValue)
            return;
        _elapsed += Time.deltaTime;
        float progress = Mathf.Clamp01(_elapsed / _duration);
        // Going from 0 to 1000 over 1 second shows 250 after 0.25 s, and the final frame snaps to
        // the exact target.
        _currentValue = progress >= 1f ? _targetValue : _startValue + (long)((_targetValue - _startValue) * (double)progress);
        UpdateText();
    }

    private void UpdateText()
    {
        if (_text == null)
            _text = GetComponent<Text>();
        _text.text = Utilities.FormatMoneyDelimiter(_currentValue);
    }
}

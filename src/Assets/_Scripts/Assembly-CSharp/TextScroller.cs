/*
 * Shows a window of _visibleLength characters of a longer string and slides it one character every
 * _stepSeconds, bouncing between both ends. Text that fits the window is shown whole and never
 * moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour
{
    [SerializeField]
    private Text _label;

    [SerializeField]
    private int _visibleLength = 12;

    [SerializeField]
    private float _stepSeconds = 0.3f;

    private string _text = string.Empty;
    private int _offset;
    private int _direction = 1;
    private float _nextStep;

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value ?? string.Empty;
            _offset = 0;
            _direction = 1;
            _nextStep = Time.time + _stepSeconds;
            Render();
        }
    }

    private void Update()
    {
        if (_text.Length <= _visibleLength || Time.time < _nextStep)
            return;
        _nextStep = Time.time + _stepSeconds;
        int maxOffset = _text.Length - _visibleLength;
        // The direction reverses at the ends. With 15 characters and a window of 12, maxOffset is
        // 3, so the offset runs 0,1,2,3,2,1,0.
        if (_offset + _direction < 0 || _offset + _direction > maxOffset)
            _direction = -_direction;
        _offset += _direction;
        Render();
    }

    private void Render()
    {
        _label.text = _text.Length <= _visibleLength ? _text : _text.Substring(_offset, _visibleLength);
    }
}

/*
 * An on/off switch driven by a UI Button: it places the knob at plus or minus the offset on x and
 * shows the "on" background. If anything subscribes to OnClick, a click only raises that event,
 * and the owner must set IsOn. With no subscriber, the click flips IsOn itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderToggle : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private RectTransform _knob;

    [SerializeField]
    private float _knobOffset = 20f;

    [SerializeField]
    private GameObject _onBackground;

    private bool _isOn;

    public event Action OnClick;

    public bool IsOn
    {
        get { return _isOn; }
        set
        {
            _isOn = value;
            UpdateView();
        }
    }

    private void Awake()
    {
        _button.onClick.AddListener(Click);
        UpdateView();
    }

    private void OnDestroy()
    {
        _button.onClick.RemoveListener(Click);
    }

    private void Click()
    {
        if (OnClick != null)
            OnClick();
        else
            IsOn = !IsOn;
    }

    private void UpdateView()
    {
        if (_knob != null)
            _knob.localPosition = new Vector3(_isOn ? _knobOffset : -_knobOffset, _knob.localPosition.y, _knob.localPosition.z);
        if (_onBackground != null)
            _onBackground.SetActive(_isOn);
    }
}

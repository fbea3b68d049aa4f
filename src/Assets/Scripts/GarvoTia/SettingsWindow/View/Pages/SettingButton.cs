/*
 * A settings button that is either a toggle or a plain action. Initialize rebinds the click and
 * sets the label and state, and every state or suspend change redraws the button. Content is
 * hidden when DISABLED. The button is not interactive when disabled, suspended, or in the
 * SUSPENDED state. The on and off markers show only for toggles. Clicking a toggle flips between
 * ON and OFF and reports the new value; a plain button reports true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private LocalizableText _label;

    [SerializeField]
    private GameObject _content;

    [SerializeField]
    private GameObject _toggleOn;

    [SerializeField]
    private GameObject _toggleOff;

    private bool _isToggle;
    private Action<bool> _onClick;
    private SettingButtonState _state;
    private bool _suspended;

    public void Initialize(bool isToggle, Action<bool> onClick, SettingButtonState state, string ids)
    {
        _isToggle = isToggle;
        _onClick = onClick;
        // Removing first stops repeated Initialize calls from stacking a second listener.
        _button.onClick.RemoveListener(OnClick);
        _button.onClick.AddListener(OnClick);
        UpdateTranslation(ids);
        SetState(state);
    }

    public void SetState(SettingButtonState state)
    {
        _state = state;
        UpdateView();
    }

    public void SetButtonSuspended(bool suspended)
    {
        _suspended = suspended;
        UpdateView();
    }

    public void UpdateTranslation(string ids)
    {
        _label.IDS = ids;
    }

    private void OnClick()
    {
        if (_suspended || _state == SettingButtonState.DISABLED)
            return;
        if (_isToggle)
        {
            // The state flips before the callback runs, so the callback gets the new value: OFF
            // becomes ON and true is reported.
            SetState(_state == SettingButtonState.ON ? SettingButtonState.OFF : SettingButtonState.ON);
            if (_onClick != null) _onClick(_state == SettingButtonState.ON);
        }
        else
        {
            if (_onClick != null) _onClick(true);
        }
    }

    private void UpdateView()
    {
        bool disabled = _state == SettingButtonState.DISABLED;
        if (_content != null)
            _content.SetActive(!disabled);
        _button.interactable = !disabled && !_suspended && _state != SettingButtonState.SUSPENDED;
        if (_toggleOn != null)
            _toggleOn.SetActive(_isToggle && _state == SettingButtonState.ON);
        if (_toggleOff != null)
            _toggleOff.SetActive(_isToggle && _state != SettingButtonState.ON);
    }
}

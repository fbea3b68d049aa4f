/*
 * Lets the player choose how many tables to open with minus and plus buttons, kept between 1 and
 * the maximum given to SetMaxTableCount. Each click raises OnTableCountChange even when the count
 * is already at a limit. The label switches between singular and plural text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
class TableCountButtonController : MonoBehaviour
{
    public Action OnTableCountChange;
    #region Inspector Editable

    [SerializeField] private LocalizableText _text;
    [SerializeField] private Button _minusButton;
    [SerializeField] private Button _plusButton;

    #endregion

    private int _maxTableCount;
    private int _currentTableCount;

    public int CurrentTableCount
    {
        get { return _currentTableCount; }
        set
        {
            // Assigning the current value skips the refresh. Because the field starts at 0, a
            // first assignment of 0 leaves the buttons and label untouched.
            if (_currentTableCount != value)
            {
                _currentTableCount = value;

                UpdateButtonActive();
                UpdateButtonLabel();
            }
        }
    }

    public void SetMaxTableCount(int value)
    {
        _maxTableCount = value;
        UpdateButtonActive();
    }

    public void OnPlusButtonClick()
    {
        if (CurrentTableCount < _maxTableCount)
        {
            CurrentTableCount++;
        }

        if (OnTableCountChange != null)
        {
            OnTableCountChange();
        }
    }

    public void OnMinusButtonClick()
    {
        if (CurrentTableCount > 1)
        {
            CurrentTableCount--;
        }

        if (OnTableCountChange != null)
        {
            OnTableCountChange();
        }
    }

    private void Awake()
    {
        _minusButton.onClick.AddListener(OnMinusButtonClick);
        _plusButton.onClick.AddListener(OnPlusButtonClick);
    }

    private void OnDestroy()
    {
        _minusButton.onClick.RemoveListener(OnMinusButtonClick);
        _plusButton.onClick.RemoveListener(OnPlusButtonClick);
    }

    private void UpdateButtonActive()
    {
        // Minus is disabled at a count of 1 or lower, and plus is disabled once the count reaches
        // the maximum.
        _minusButton.interactable = _currentTableCount > 1;
        _plusButton.interactable = _maxTableCount > _currentTableCount;
    }

    private void UpdateButtonLabel()
    {
        _text.IDS = _currentTableCount > 1 ? "IDS_TABLES" : "IDS_TABLE";
        _text.SetParameter(0, _currentTableCount.ToString());
    }
}

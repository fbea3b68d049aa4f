/*
 * Runs the buy-in and rebuy dialog for one table. The player picks a total stack amount, which is
 * kept in _currentValue, and it is sent through the controller when the window closes. Bind
 * subscribes to the model's observables, keeps the min and max labels current and starts the value
 * at the calculated maximum. The min and max buttons and the input field all go through
 * SetCurrentValue, which also chooses a chip sprite and cross-fades it with DOTween. The play
 * button calls CloseWindow and sends the chosen amount. Close, which is used by the cancel button,
 * the timer and the low-bankroll check, first sets _currentValue to -1, and CloseWindow then
 * passes that negative value on unchanged.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuyInWindowView : BaseWindowView<BuyInWindowModel, BuyInWindowController<BuyInWindowModel>>
{
    private const float CLOSE_TIME = 55f;

    private const float DELAY_TIME = 0.2f;

    private const float FADE_TIME = 0.25f;

    private const float LAST_USER_INPUT_TIME_DELAY = 0.5f;

    [SerializeField]
    private LocalizableText _headerText;

    [SerializeField]
    private SliderToggle _autoTopUp;

    [SerializeField]
    private SliderToggle _autoRebuy;

    [SerializeField]
    private Text _minText;

    [SerializeField]
    private Text _maxText;

    [SerializeField]
    private InputField _valueInputField;

    [SerializeField]
    private Image _gamechipsImage;

    [SerializeField]
    private Sprite[] _gamechipsSprites;

    [SerializeField]
    private RunInBackgroundTimer _timer;

    [SerializeField]
    private GradientButtonInstantiator _playButton;

    [SerializeField]
    private Button _minButton;

    [SerializeField]
    private Button _maxButton;

    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private SpecialOfferWindowPanel _specialOfferWindowPanel;

    /// <summary>
    /// Holds the total amount the player will have at the table, including MoneyOnTable; it is -1
    /// after Close, which marks a cancel.
    /// </summary>
    private long _currentValue;

    /// <summary>
    /// Holds the latest target sprite; the fade sequence reads it at the moment of the swap, so
    /// only the newest choice gets shown.
    /// </summary>
    private Sprite _nextSprite;

    /// <summary>
    /// Stays 0 until the player first uses the min or max button or the input field; SwapSprites
    /// treats 0 as "set the sprite with no animation".
    /// </summary>
    private float _lastUserInputTime;

    private Sequence _swapSequence;

    private bool _gamechipsSpriteInitialized;
    
    public override void CloseWindow()
    {
        // Bankroll listeners are removed first, so a bankroll update during the close cannot
        // re-enter OnBankrollChange, which calls Close and then CloseWindow again.
        Model.Bankroll.RemoveAllListeners(this);
        if (_currentValue >= 0L)
        {
            if (Model.Type.Value == BuyInType.REBUY)
            {
                GameTableLogic gameTableLogic = Singleton<TableManager>.Instance.GetGameTableLogic(Model.TableGID);
                PlayerSlotLogic heroSlotLogic = gameTableLogic.GetHeroSlotLogic();
                long betsHand = heroSlotLogic.BetsHand;
                // On a rebuy the sent amount adds back the hero's bets for the hand: a current
                // value of 1000, 300 on the table and 50 bet gives 750.
                long buyInAmount = _currentValue - Model.MoneyOnTable.Value + betsHand;
                Controller.SendBuyInMessage(buyInAmount, Model.TableGID);
                Singleton<AnalyticsManager>.Instance.Send(Singleton<EFGame>.Instance.CreateRebuyEvent(Singleton<TableManager>.Instance.TableIDFromTableGID(Model.TableGID), buyInAmount, gameTableLogic.SmallBlind));
            }
            else
            {
                // A plain buy-in sends only the difference: a current value of 1000 with 300 on
                // the table sends 700.
                Controller.SendBuyInMessage(_currentValue - Model.MoneyOnTable.Value, Model.TableGID);
            }
        }
        else
        {
            Controller.SendBuyInMessage(_currentValue, Model.TableGID);
        }
        _timer.DOKill();
        base.CloseWindow();
    }
    
    public void OnInputFieldFocus()
    {
        // An editable field shows raw digits, which pass OnValidateInput; a locked field shows the
        // delimiter-formatted amount.
        _valueInputField.text = _valueInputField.interactable ? _currentValue.ToString() : Utilities.FormatMoneyDelimiter(_currentValue);
    }
    
    public void OnAutoTopUpClick()
    {
        // Sends the flipped top-up state together with the unchanged rebuy state; the toggle is
        // then redrawn through the Model.AutoTopUp listener in Bind.
        Controller.SetAutoTopUp(!_autoTopUp.IsOn, _autoRebuy.IsOn);
    }
    
    public void OnAutoRebuyClick()
    {
        Controller.SetAutoRebuy(_autoTopUp.IsOn, !_autoRebuy.IsOn);
    }
    
    protected override void Bind()
    {
        base.Bind();
        Model.Type.AddListener(delegate (BuyInType value)
        {
            // Any type other than 0 shows the rebuy header.
            _headerText.IDS = ((value != 0) ? "IDS_BOARD_ACTION_REBUY" : "IDS_BUYIN");
            if (value == BuyInType.BUY_IN)
            {
                // Only a plain buy-in gets the 55-second timer, and when it runs out the window is
                // cancelled through Close.
                _timer.StartTimer(55f, null, Close);
            }
        }, true);
        Model.AutoTopUp.AddListener(delegate (bool value)
        {
            _autoTopUp.IsOn = value;
            // While auto top-up is on, manual controls are locked and SetControlsActive forces the
            // value to the calculated maximum.
            SetControlsActive(!value);
        }, true);
        Model.AutoRebuy.AddListener(delegate(bool value)
        {
            _autoRebuy.IsOn = value;
        }, true);
        Model.MinValue.AddListener(delegate
        {
            UpdateMoney();
        }, true);
        Model.MaxValue.AddListener(delegate
        {
            UpdateMoney();
        }, true);
        Model.MoneyOnTable.AddListener(delegate
        {
            UpdateMoney();
        }, true);
        Model.Bankroll.AddListener(OnBankrollChange, true);
        // Every open starts at the calculated maximum, after the listeners above have already
        // filled in the labels.
        SetCurrentValue(GetCalculatedMaxValue());
        _specialOfferWindowPanel.UpdateBuyIn(GetCalculatedMinValue());
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.Type.RemoveAllListeners(this);
        Model.AutoTopUp.RemoveAllListeners(this);
        Model.AutoRebuy.RemoveAllListeners(this);
        Model.MinValue.RemoveAllListeners(this);
        Model.MaxValue.RemoveAllListeners(this);
        Model.MoneyOnTable.RemoveAllListeners(this);
        Model.Bankroll.RemoveAllListeners(this);
    }
    
    protected override void Awake()
    {
        base.Awake();
        _autoTopUp.OnClick += OnAutoTopUpClick;
        _autoRebuy.OnClick += OnAutoRebuyClick;
        // Delegate.Combine keeps any validator already on the field, and OnDestroy removes this
        // one in the same way.
        _valueInputField.onValidateInput = (InputField.OnValidateInput)Delegate.Combine(_valueInputField.onValidateInput, new InputField.OnValidateInput(OnValidateInput));
        _valueInputField.onEndEdit.AddListener(OnValueInputFieldEndEdit);
        _valueInputField.onValueChanged.AddListener(OnValueInputFieldUpdateEdit);
        _playButton.OnClick.AddListener(CloseWindow);
        _minButton.onClick.AddListener(OnMinValueClick);
        _maxButton.onClick.AddListener(OnMaxValueClick);
        // The close button cancels through Close, while the play button above closes through
        // CloseWindow and sends an amount.
        _closeButton.onClick.AddListener(Close);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _autoTopUp.OnClick -= OnAutoTopUpClick;
        _autoRebuy.OnClick -= OnAutoRebuyClick;
        _valueInputField.onValidateInput = (InputField.OnValidateInput)Delegate.Remove(_valueInputField.onValidateInput, new InputField.OnValidateInput(OnValidateInput));
        _valueInputField.onEndEdit.RemoveListener(OnValueInputFieldEndEdit);
        _valueInputField.onValueChanged.RemoveListener(OnValueInputFieldUpdateEdit);
        _playButton.OnClick.RemoveListener(CloseWindow);
        _minButton.onClick.RemoveListener(OnMinValueClick);
        _maxButton.onClick.RemoveListener(OnMaxValueClick);
        _closeButton.onClick.RemoveListener(Close);
    }
    
    private void OnBankrollChange(long bankroll)
    {
        // When the bankroll can no longer cover the calculated minimum, the window is cancelled
        // and replaced by the out-of-gamechips window, which names that minimum.
        if (bankroll < GetCalculatedMinValue())
        {
            Close();
            IWindow outOfGamechipsWindowView = Singleton<WindowViewFactory>.Instance.CreateOutOfGamechipsWindow(LocalizationManager.GetText("IDS_MORE_GC_WINDOW", GetCalculatedMinValue()), false, Model.TableGID);
            Singleton<WindowsManager>.Instance.ShowWindow(outOfGamechipsWindowView, Model.TableGID);
        }
    }
    
    private void Close()
    {
        _currentValue = -1L;
        CloseWindow();
    }
    
    private long GetCalculatedMinValue()
    {
        // Adds the stack already at the table: a minimum of 200 with 300 on the table gives 500.
        return Model.MinValue.Value + Model.MoneyOnTable.Value;
    }
    
    private long GetCalculatedMaxValue()
    {
        long maxWithMoneyOnTable = Model.MaxValue.Value + Model.MoneyOnTable.Value;
        // The bankroll caps the maximum only when it covers the minimum. With max 2000, 300 on the
        // table, min total 500 and bankroll 1500 the result is 1500; with bankroll 400 it is 2300.
        return (Model.Bankroll.Value >= GetCalculatedMinValue()) ? Math.Min(Model.Bankroll.Value, maxWithMoneyOnTable) : maxWithMoneyOnTable;
    }
    
    private void UpdateMoney()
    {
        _minText.text = Utilities.FormatMoneyShort(GetCalculatedMinValue());
        _maxText.text = Utilities.FormatMoneyShort(GetCalculatedMaxValue());
        // A MaxValue of 0 shows the maximum on both labels and locks the controls.
        if (Model.MaxValue.Value == 0L)
        {
            _minText.text = Utilities.FormatMoneyShort(GetCalculatedMaxValue());
            SetControlsActive(false);
        }
    }
    
    private void SetControlsActive(bool active)
    {
        _minButton.interactable = active;
        _maxButton.interactable = active;
        _valueInputField.interactable = active;
        if (!active)
        {
            // Locking the controls always snaps the value to the calculated maximum, so the amount
            // cannot be changed while it is locked.
            SetCurrentValue(GetCalculatedMaxValue());
        }
    }
    
    private void OnMinValueClick()
    {
        UpdateLastUserInputTime();
        SetCurrentValue(GetCalculatedMinValue());
    }
    
    private void OnMaxValueClick()
    {
        UpdateLastUserInputTime();
        SetCurrentValue(GetCalculatedMaxValue());
    }
    
    private void UpdateLastUserInputTime()
    {
        _lastUserInputTime = Time.time;
    }
    
    private char OnValidateInput(string text, int index, char addedChar)
    {
        // Non-digits are rejected by returning '\0' only while the user is typing in an editable
        // field; other characters pass, so formatted text assigned from code keeps its delimiters.
        return _valueInputField.isFocused && _valueInputField.interactable ? (char.IsDigit(addedChar) ? addedChar : '\0') : addedChar;
    }
    
    private void OnValueInputFieldUpdateEdit(string raiseValue)
    {
        UpdateLastUserInputTime();
        // Each keystroke clamps and stores the value but leaves the text alone, so the field is
        // not rewritten mid-edit.
        ParseRaiseValue(raiseValue, false);
    }
    
    private void OnValueInputFieldEndEdit(string raiseValue)
    {
        UpdateLastUserInputTime();
        // When editing ends, the field is rewritten with the clamped, formatted value.
        ParseRaiseValue(raiseValue, true);
    }
    
    private void ParseRaiseValue(string raiseValue, bool changeTextField)
    {
        long parsedValue;
        // Text that fails to parse, such as empty, delimited or overflowing input, leaves
        // _currentValue unchanged. Example: with a range of 500 to 1500, typing 20000 stores 1500.
        if (long.TryParse(raiseValue, out parsedValue))
        {
            if (parsedValue < GetCalculatedMinValue())
            {
                parsedValue = GetCalculatedMinValue();
            }
            else if (parsedValue > GetCalculatedMaxValue())
            {
                parsedValue = GetCalculatedMaxValue();
            }
            SetCurrentValue(parsedValue, changeTextField);
        }
    }
    
    private void SetCurrentValue(long money, bool setTextField = true)
    {
        _currentValue = money;
        SwapSprites();
        if (setTextField)
        {
            _valueInputField.text = Utilities.FormatMoneyDelimiter(_currentValue);
        }
    }
    
    private Sprite GetGamechipsSprite()
    {
        if (Model.MaxValue.Value == Model.MinValue.Value || Model.MinValue.Value > Model.MaxValue.Value || Model.MinValue.Value > Model.Bankroll.Value)
        {
            return _gamechipsSprites[_gamechipsSprites.Length - 1];
        }
        // With 4 sprites, min 100, max 500 and a current value of 300, the fraction is 0.5 and
        // index floor(4 × 0.5) = 2 is used; a value of 500 gives 4, which is clamped to 3.
        float fraction = (float)(_currentValue - Model.MinValue.Value) / (float)(Model.MaxValue.Value - Model.MinValue.Value);
        return _gamechipsSprites[Mathf.Min(Mathf.FloorToInt((float)_gamechipsSprites.Length * fraction), _gamechipsSprites.Length - 1)];
    }
    
    private void SwapSprites()
    {
        _nextSprite = GetGamechipsSprite();
        // Until the first user input, the sprite is set directly with no fade.
        if (Math.Abs(_lastUserInputTime) < 0.001f)
        {
            _gamechipsImage.sprite = _nextSprite;
        }
        else if (!(_lastUserInputTime > Time.time + 0.5f))
        {
            Sequence swapSequence = _swapSequence;
            // While a sequence is playing, no new one starts; its completion callback checks
            // _nextSprite and chains another swap if needed.
            if (swapSequence == null || !swapSequence.IsPlaying())
            {
                SwapGamechipsSprite();
            }
        }
    }
    
    private void SwapGamechipsSprite()
    {
        if (!_gamechipsSpriteInitialized)
        {
            // The first swap sets the sprite at once so the window never fades in from an empty
            // image.
            _gamechipsSpriteInitialized = true;
            _gamechipsImage.sprite = _nextSprite;
        }
        else if (_gamechipsImage.sprite != _nextSprite)
        {
            _swapSequence = DOTween.Sequence();
            // The sequence waits 0.2 s, fades out over 0.25 s, swaps to the newest _nextSprite and
            // then fades back in over 0.25 s, for about 0.7 s in total.
            _swapSequence.AppendInterval(DELAY_TIME).Append(_gamechipsImage.DOFade(0f, FADE_TIME).OnComplete(delegate
            {
                _gamechipsImage.sprite = _nextSprite;
            }));
            _swapSequence.Append(_gamechipsImage.DOFade(1f, FADE_TIME)).OnComplete(delegate
            {
                // If the target changed while the sequence ran, another swap is chained.
                if (_gamechipsImage.sprite != _nextSprite)
                {
                    SwapGamechipsSprite();
                }
            });
        }
    }
}

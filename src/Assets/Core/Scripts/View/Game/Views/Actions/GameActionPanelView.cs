/*
 * Drives a poker table's action panel: it mirrors many observable model values onto buttons,
 * toggles, a raise slider and labels, and turns clicks back into controller calls or model writes.
 * Bind subscribes everything and Unbind removes it again, and Awake registers the view with the
 * enclosing TablesView. The chosen raise amount lives in _betMoneyCount, which predefined buttons,
 * the plus button, the slider and model resets all write. SetBetMoneyCount clamps that amount,
 * pushes it to the slider, tooltip, raise label and Model.RaiseTo, and the slider's change handler
 * then recomputes it. ChangeActionPanelState hides every panel and then shows the one that fits
 * the model's panel state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameActionPanelView : View<GameActionPanelModel, GameActionPanelController<GameActionPanelModel>>
{
    [SerializeField]
    private RectTransform _actionsPanel;
    [SerializeField]
    private RectTransform _autoActionsPanel;
    [SerializeField]
    private RectTransform _tableActionsPanel;
    [SerializeField]
    private Button _checkButton;
    [SerializeField]
    private Button _raiseButton;
    [SerializeField]
    private Button _foldButton;
    [SerializeField]
    private Button _raise12PotButton;
    [SerializeField]
    private Button _raise34PotButton;
    [SerializeField]
    private Button _raisePotButton;
    [SerializeField]
    private Button _allinButton;
    [SerializeField]
    private Button _3BBButton;
    [SerializeField]
    private Button _9BBButton;
    [SerializeField]
    private Button _addBBButton;
    [SerializeField]
    private DefaultToggle _autoCheckToggle;
    [SerializeField]
    private DefaultToggle _autoFoldToggle;
    [SerializeField]
    private DefaultToggle _autoCallAnyToggle;
    [SerializeField]
    private DefaultToggle _autoCheckFoldToggle;
    [SerializeField]
    private Slider _raiseSlider;
    [SerializeField]
    private GameObject _raiseSliderBackground;
    [SerializeField]
    private GameObject _raiseSliderGroup;
    [SerializeField]
    private Text _raiseSliderTooltip;
    [SerializeField]
    private Button _standUpButton;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private Button _restButton;
    [SerializeField]
    private Button _waitingButton;
    [SerializeField]
    private Button _rebuyButton;
    [SerializeField]
    private Image _raiseButtonIcon;
    [SerializeField]
    private Sprite _raiseSliderOpenIcon;
    [SerializeField]
    private Sprite _raiseConfirmIcon;

    /// <summary>
    /// Raise-to amount currently selected; it is sent to the controller on confirm and mirrored
    /// into Model.RaiseTo by SetBetMoneyCount.
    /// </summary>
    private long _betMoneyCount;
    /// <summary>
    /// Set when a slider drag begins and cleared by predefined amounts; while true, slider changes
    /// are snapped to whole big blinds.
    /// </summary>
    private bool _betUpdateFromSlider;

    public void UpdateActionPanel()
    {
        ChangeActionPanelState();
    }

    protected override void Start()
    {
        base.Start();
        // Slider clicks and drags are hooked through event triggers because the slider's own value
        // event cannot tell where a change came from.
        Utilities.AddEventTrigger(_raiseSlider.gameObject, EventTriggerType.PointerClick, RaiseSliderPointerClick);
        Utilities.AddEventTrigger(_raiseSlider.gameObject, EventTriggerType.BeginDrag, OnRiseSliderBeginDrag);
    }

    protected override void Bind()
    {
        base.Bind();
        // Any panel state change rebuilds the visible panels from scratch.
        Model.ActionPanelState.AddListener(value => ChangeActionPanelState());
        Model.ActiveCheckButtonInteractable.AddListener(value => _checkButton.interactable = value);
        // The incoming flag is ignored; any change re-reads the slider range and Model.RaiseTo.
        Model.ActiveRaiseButtonInteractable.AddListener(value => ResetRaisePanel());
        Model.ActiveFoldButtonInteractable.AddListener(value => _foldButton.interactable = value);
        Model.ActiveRaise12Button.AddListener(value => _raise12PotButton.gameObject.SetActive(value));
        Model.ActiveRaise12ButtonInteractable.AddListener(value => _raise12PotButton.interactable = value);
        Model.ActiveRaise34Button.AddListener(value => _raise34PotButton.gameObject.SetActive(value));
        Model.ActiveRaise34ButtonInteractable.AddListener(value => _raise34PotButton.interactable = value);
        Model.ActiveRaisePotButtonInteractable.AddListener(value => _raisePotButton.interactable = value);
        Model.ActiveAllInButtonInteractable.AddListener(value => _allinButton.interactable = value);
        Model.Active3BBButton.AddListener(value => _3BBButton.gameObject.SetActive(value));
        Model.Active3BBButtonInteractable.AddListener(value => _3BBButton.interactable = value);
        Model.Active9BBButton.AddListener(value => _9BBButton.gameObject.SetActive(value));
        Model.Active9BBButtonInteractable.AddListener(value => _9BBButton.interactable = value);
        Model.ActiveRaiseManualPanelInteractable.AddListener(value => UpdateManualRaisePanel(value));
        Model.ActiveAutoCheckCallButtonInteractable.AddListener(value => _autoCheckToggle.Interactable = value);
        Model.ActiveAutoFoldButtonInteractable.AddListener(value => _autoFoldToggle.Interactable = value);
        Model.ActiveAutoCallAnyButtonInteractable.AddListener(value => _autoCallAnyToggle.Interactable = value);
        // Fold and check-fold toggles share one slot: when check-fold is available the plain fold
        // toggle is hidden, and the reverse.
        Model.ActiveAutoCheckFoldButtonInteractable.AddListener(value =>
        {
            _autoCheckFoldToggle.Interactable = value;
            _autoFoldToggle.gameObject.SetActive(!value);
            _autoCheckFoldToggle.gameObject.SetActive(value);
        });
        Model.AutoCheckCallEnabled.AddListener(value => _autoCheckToggle.IsOn = value);
        Model.AutoFoldEnabled.AddListener(value => _autoFoldToggle.IsOn = value);
        Model.AutoCallAnyEnabled.AddListener(value => _autoCallAnyToggle.IsOn = value);
        Model.AutoCheckFoldEnabled.AddListener(value => _autoCheckFoldToggle.IsOn = value);
        // The auto call cost decides whether both the auto toggle and the check button read as
        // check or as call with an amount.
        Model.AutoCallCost.AddListener(value => ChangeAutoCheckCallLabel(value));

        Model.ActiveStandUpButton.AddListener(value => _standUpButton.gameObject.SetActive(value));
        Model.ActiveBackButton.AddListener(value => _backButton.gameObject.SetActive(value));
        Model.ActiveRestButton.AddListener(value => _restButton.gameObject.SetActive(value));
        Model.ActiveWaitingButton.AddListener(value => _waitingButton.gameObject.SetActive(value));
        Model.ActiveRebuyButton.AddListener(value => _rebuyButton.gameObject.SetActive(value));
        Model.RaiseBetButtonLabel.AddListener(value => ChangeRaiseButtonLabel(value));
        Model.PlayerIsWaiting.AddListener(value => ChangeWaitingButtonLabel(value));
        Model.RebuyButtonLabelIDS.AddListener(value => ChangeRebuyButtonLabel(value));

        // CallCost is read at click time, so the controller gets the amount current when the
        // button is pressed.
        _checkButton.onClick.AddListener(() => Controller.OnCheckClick(Model.CallCost));
        _foldButton.onClick.AddListener(() => Controller.OnFoldClick(Model.CallCost));
        _raiseButton.onClick.AddListener(RaiseButtonClick);
        _raise12PotButton.onClick.AddListener(On12StakesButtonClick);
        _raise34PotButton.onClick.AddListener(On34StakesButtonClick);
        _raisePotButton.onClick.AddListener(OnPotStakesButtonClick);
        _allinButton.onClick.AddListener(OnAllInButtonClick);
        _3BBButton.onClick.AddListener(On3BBButtonClick);
        _9BBButton.onClick.AddListener(On9BBButtonClick);
        _addBBButton.onClick.AddListener(OnPlusClick);
        _raiseSlider.onValueChanged.AddListener(RaiseSliderValueChange);
        _standUpButton.onClick.AddListener(Controller.OnStandUpButtonClick);
        _backButton.onClick.AddListener(Controller.OnBackButtonClick);
        _restButton.onClick.AddListener(Controller.OnRestButtonClick);
        _waitingButton.onClick.AddListener(Controller.OnWaitingButtonClick);
        _rebuyButton.onClick.AddListener(Controller.OnRebuyButtonClick);

        // Toggle changes are written back into the model's enabled flags, whose listeners above
        // set IsOn on the same toggles.
        _autoCheckToggle.onChange += OnAutoCheckCallAction;
        _autoFoldToggle.onChange += OnAutoFoldAction;
        _autoCheckFoldToggle.onChange += OnAutoCheckFoldAction;
        _autoCallAnyToggle.onChange += OnAutoCallAnyAction;
    }

    protected override void Unbind()
    {
        base.Unbind();

        // Each model property removes the listeners registered for this view, which is passed as
        // the argument.
        Model.ActionPanelState.RemoveAllListeners(this);
        Model.ActiveCheckButtonInteractable.RemoveAllListeners(this);
        Model.ActiveRaiseButtonInteractable.RemoveAllListeners(this);
        Model.ActiveFoldButtonInteractable.RemoveAllListeners(this);
        Model.ActiveRaise12Button.RemoveAllListeners(this);
        Model.ActiveRaise12ButtonInteractable.RemoveAllListeners(this);
        Model.ActiveRaise34Button.RemoveAllListeners(this);
        Model.ActiveRaise34ButtonInteractable.RemoveAllListeners(this);
        Model.ActiveRaisePotButtonInteractable.RemoveAllListeners(this);
        Model.ActiveAllInButtonInteractable.RemoveAllListeners(this);
        Model.Active3BBButton.RemoveAllListeners(this);
        Model.Active3BBButtonInteractable.RemoveAllListeners(this);
        Model.Active9BBButton.RemoveAllListeners(this);
        Model.Active9BBButtonInteractable.RemoveAllListeners(this);
        Model.ActiveRaiseManualPanelInteractable.RemoveAllListeners(this);
        Model.ActiveAutoCheckCallButtonInteractable.RemoveAllListeners(this);
        Model.ActiveAutoFoldButtonInteractable.RemoveAllListeners(this);
        Model.ActiveAutoCallAnyButtonInteractable.RemoveAllListeners(this);
        Model.ActiveAutoCheckFoldButtonInteractable.RemoveAllListeners(this);
        Model.AutoCheckCallEnabled.RemoveAllListeners(this);
        Model.AutoFoldEnabled.RemoveAllListeners(this);
        Model.AutoCallAnyEnabled.RemoveAllListeners(this);
        Model.AutoCheckFoldEnabled.RemoveAllListeners(this);
        Model.AutoCallCost.RemoveAllListeners(this);
        Model.ActiveBuyButton.RemoveAllListeners(this);
        Model.ActiveStandUpButton.RemoveAllListeners(this);
        Model.ActiveBackButton.RemoveAllListeners(this);
        Model.ActiveRestButton.RemoveAllListeners(this);
        Model.ActiveWaitingButton.RemoveAllListeners(this);
        Model.ActiveRebuyButton.RemoveAllListeners(this);
        Model.RaiseBetButtonLabel.RemoveAllListeners(this);
        Model.PlayerIsWaiting.RemoveAllListeners(this);
        Model.RebuyButtonLabelIDS.RemoveAllListeners(this);

        // UnityEvent.RemoveAllListeners drops every listener added from code on these buttons, not
        // only the ones added in Bind.
        _checkButton.onClick.RemoveAllListeners();
        _foldButton.onClick.RemoveAllListeners();
        _raiseButton.onClick.RemoveAllListeners();
        _raise12PotButton.onClick.RemoveAllListeners();
        _raise34PotButton.onClick.RemoveAllListeners();
        _raisePotButton.onClick.RemoveAllListeners();
        _allinButton.onClick.RemoveAllListeners();
        _3BBButton.onClick.RemoveAllListeners();
        _9BBButton.onClick.RemoveAllListeners();
        _addBBButton.onClick.RemoveAllListeners();
        _raiseSlider.onValueChanged.RemoveAllListeners();
        _standUpButton.onClick.RemoveAllListeners();
        _backButton.onClick.RemoveAllListeners();
        _restButton.onClick.RemoveAllListeners();
        _waitingButton.onClick.RemoveAllListeners();
        _rebuyButton.onClick.RemoveAllListeners();

        _autoCheckToggle.onChange -= OnAutoCheckCallAction;
        _autoFoldToggle.onChange -= OnAutoFoldAction;
        _autoCheckFoldToggle.onChange -= OnAutoCheckFoldAction;
        _autoCallAnyToggle.onChange -= OnAutoCallAnyAction;
    }

    protected override void Awake()
    {
        base.Awake();

        // Requires a TablesView on this object or a parent; GetComponentInParent returns null
        // otherwise and this line throws.
        gameObject.GetComponentInParent<TablesView>().SetGameActionPanelView(this);
    }

    /// <summary>
    /// Two-step raise: the first click opens the slider group and swaps in the confirm icon, the
    /// second sends the selected amount and closes the group.
    /// </summary>
    private void RaiseButtonClick()
    {
        if (_raiseSliderGroup.activeSelf)
        {
            Controller.OnRaiseClick(_betMoneyCount);
            _raiseSliderGroup.SetActive(false);
        }
        else
        {
            _raiseSliderGroup.SetActive(true);
            _raiseButtonIcon.sprite = _raiseConfirmIcon;
        }
    }

    private void OnRiseSliderBeginDrag()
    {
        _betUpdateFromSlider = true;
    }

    private void ChangeWaitingButtonLabel(bool value)
    {
         // True means the player is already on the waiting list, so the button offers to leave it;
         // false offers to join.
         _waitingButton.GetComponentInChildren<LocalizableText>().IDS = value ? "IDS_BOARD_ACTION_LEAVE_WAITING_LIST" : "IDS_BOARD_ACTION_JOIN_WAITING_LIST";
    }

    private void ChangeRebuyButtonLabel(string IDS)
    {
        _rebuyButton.GetComponentInChildren<LocalizableText>().IDS = IDS;
    }

    /// <summary>
    /// True selects the bet wording, false the raise-to wording; the current amount fills parameter
    /// 0 in short money format.
    /// </summary>
    private void ChangeRaiseButtonLabel(bool value)
    {
        _raiseButton.GetComponentInChildren<LocalizableText>().IDS = value ? "IDS_BOARD_ACTION_BET" : "IDS_BOARD_ACTION_RAISE_TO";
        _raiseButton.GetComponentInChildren<LocalizableText>().SetParameter(0, Utilities.FormatMoneyShort(_betMoneyCount));
    }

    private void ChangeAutoCheckCallLabel(long value)
    {
        // A cost above zero shows call with the amount; zero or less shows check, and the same
        // wording goes on the check button.
        _autoCheckToggle.GetComponentInChildren<LocalizableText>().IDS = value > 0 ? "IDS_BOARD_ACTION_CALL" : "IDS_BOARD_ACTION_CHECK";
        _autoCheckToggle.GetComponentInChildren<LocalizableText>().SetParameter(0, Utilities.FormatMoneyShort(value));
        _checkButton.GetComponentInChildren<LocalizableText>().IDS = value > 0 ? "IDS_BOARD_ACTION_CALL" : "IDS_BOARD_ACTION_CHECK";
        _checkButton.GetComponentInChildren<LocalizableText>().SetParameter(0, Utilities.FormatMoneyShort(value));
    }

    /// <summary>
    /// Disabling closes the slider and restores its open icon, so the next raise click opens the
    /// slider again instead of confirming.
    /// </summary>
    private void UpdateManualRaisePanel(bool value)
    {
        if (!value)
        {
            _raiseSliderGroup.SetActive(false);
            _raiseButtonIcon.sprite = _raiseSliderOpenIcon;
        }
        _raiseButton.gameObject.SetActive(value);
        // Pot-fraction and big-blind shortcuts need both the manual raise flag and their own model
        // flag; the raise and pot buttons follow the manual flag alone.
        _raise12PotButton.gameObject.SetActive(value && Model.ActiveRaise12Button.Value);
        _raise34PotButton.gameObject.SetActive(value && Model.ActiveRaise34Button.Value);
        _raisePotButton.gameObject.SetActive(value);
        _3BBButton.gameObject.SetActive(value && Model.Active3BBButton.Value);
        _9BBButton.gameObject.SetActive(value && Model.Active9BBButton.Value);
    }

    /// <summary>
    /// Steps up to the next whole big blind, or to RaiseMax if a full step would pass it.
    /// </summary>
    private void OnPlusClick()
    {
        if (_betMoneyCount + Model.BigBlind <= Model.RaiseMax)
        {
            // The remainder is subtracted so the result lands on a multiple: with a big blind of
            // 20, 50 becomes 50 + 20 - 10 = 60, while 60 becomes 80; with RaiseMax 1000, 990 + 20
            // exceeds it and gives 1000.
            long reminder = _betMoneyCount % Model.BigBlind;
            SetBetMoneyCount(_betMoneyCount + Model.BigBlind - reminder);
        }
        else
        {
            SetBetMoneyCount(Model.RaiseMax);
        }
    }

    private void On3BBButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseTo3BB);
    }

    private void On9BBButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseTo9BB);
    }

    private void On12StakesButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseTo12Pot);
    }

    private void On34StakesButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseTo34Pot);
    }

    private void OnPotStakesButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseToPot);
    }

    /// <summary>
    /// All-in is simply the largest allowed raise.
    /// </summary>
    private void OnAllInButtonClick()
    {
        SetPredefinedBetMoneyCount(Model.RaiseMax);
    }

    private void OnAutoFoldAction(bool value)
    {
        Model.AutoFoldEnabled.Value = value;
    }

    private void OnAutoCheckCallAction(bool value)
    {
        Model.AutoCheckCallEnabled.Value = value;
    }

    private void OnAutoCheckFoldAction(bool value)
    {
        Model.AutoCheckFoldEnabled.Value = value;
    }

    private void OnAutoCallAnyAction(bool value)
    {
        Model.AutoCallAnyEnabled.Value = value;
    }

    /// <summary>
    /// Panels are hidden first so only the panel chosen for the new state stays visible.
    /// </summary>
    private void ChangeActionPanelState()
    {
        HideAllPanels();

        switch (Model.ActionPanelState.Value)
        {
            case GameActionPanelState.FOLD:
                ShowFoldActionButtons();
                break;
            case GameActionPanelState.POSTFLOP:
            // Preflop and postflop share the same actions panel.
            case GameActionPanelState.PREFLOP:
                ShowActionsPanel();
                break;
            case GameActionPanelState.AUTO:
                ShowAutoActionsPanel();
                // Zero is clamped up to RaiseMin, so the stored amount resets to the minimum
                // raise, for example 40 if RaiseMin is 40.
                SetBetMoneyCount(0);
                break;
            case GameActionPanelState.DRAW:
                ShowDrawButtons();
                break;
            default:
                HideAllPanels();
                // Unknown states leave every panel hidden and reset the amount the same way as
                // AUTO.
                SetBetMoneyCount(0);
                break;
        }
    }

    private void ShowFoldActionButtons()
    {
        _tableActionsPanel.gameObject.SetActive(true);
    }

    private void ShowDrawButtons()
    {

    }

    private void ShowActionsPanel()
    {
        _actionsPanel.gameObject.SetActive(true);
        ResetRaisePanel();
    }

    private void ShowAutoActionsPanel()
    {
        _autoActionsPanel.gameObject.SetActive(true);
        _autoCheckToggle.gameObject.SetActive(true);
        // Fold is shown only when folding is allowed and check-fold is not offered, so the fold
        // and check-fold toggles are never visible together.
        _autoFoldToggle.gameObject.SetActive(Model.ActiveFoldButtonInteractable.Value && !Model.ActiveAutoCheckFoldButtonInteractable.Value);
        _autoCallAnyToggle.gameObject.SetActive(true);
        _autoCheckFoldToggle.gameObject.SetActive(Model.ActiveAutoCheckFoldButtonInteractable.Value);
    }

    /// <summary>
    /// Besides hiding the three panels, this closes the slider group and resets the raise icon so a
    /// later raise click starts at the open step.
    /// </summary>
    private void HideAllPanels()
    {
        _raiseSliderGroup.SetActive(false);
        _raiseButtonIcon.sprite = _raiseSliderOpenIcon;
        _actionsPanel.gameObject.SetActive(false);
        _autoActionsPanel.gameObject.SetActive(false);
        _tableActionsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Records the predefined input method for the table's game logic, looked up by Model.TableGID.
    /// </summary>
    private void SetPredefinedBetMoneyCount(long betMoney)
    {
        Singleton<EFGame>.Instance.SetLastRaiseInputMethod(Singleton<TableManager>.Instance.GetGameTableLogic(Model.TableGID), "predefined");
        // Cleared so the slider callback fired by SetBetMoneyCount keeps the exact preset instead
        // of rounding it to a big-blind multiple.
        _betUpdateFromSlider = false;
        SetBetMoneyCount(betMoney);
    }

    /// <summary>
    /// Clamps to RaiseMax first and then to RaiseMin, so if the minimum exceeds the maximum the
    /// minimum wins.
    /// </summary>
    private void SetBetMoneyCount(long betMoney, bool setTextField = true)
    {
        _betMoneyCount = betMoney > Model.RaiseMax ? Model.RaiseMax : betMoney;
        _betMoneyCount = _betMoneyCount < Model.RaiseMin ? Model.RaiseMin : _betMoneyCount;
        _raiseSliderTooltip.text = Utilities.FormatMoneyShort(_betMoneyCount);
        // Setting the slider value raises onValueChanged when the value actually changes, which
        // runs RaiseSliderValueChange and may rewrite _betMoneyCount again.
        _raiseSlider.value = _betMoneyCount;
        _raiseButton.GetComponentInChildren<LocalizableText>().SetParameter(0, Utilities.FormatMoneyDelimiter(_betMoneyCount));
        // The model keeps the clamped amount, and ResetRaisePanel restores it from there.
        Model.RaiseTo = _betMoneyCount;
    }

    /// <summary>
    /// The range is set before the value so SetBetMoneyCount is not clamped by the slider's
    /// previous bounds.
    /// </summary>
    private void ResetRaisePanel()
    {
        _raiseSlider.minValue = Model.RaiseMin;
        _raiseSlider.maxValue = Model.RaiseMax;
        SetBetMoneyCount(Model.RaiseTo);
    }

    /// <summary>
    /// Called for every slider value change, both from user drags and from programmatic sets in
    /// SetBetMoneyCount.
    /// </summary>
    private void RaiseSliderValueChange(float raiseValue)
    {
        if (_betUpdateFromSlider)
        {
            // Rounds to the nearest big blind and clamps it: with a big blind of 20, 57 gives 57 /
            // 20 = 2.85, rounded to 3, so 60, which is then bounded by RaiseMax and RaiseMin.
            _betMoneyCount = (long)Mathf.Max(Mathf.Min(Mathf.RoundToInt(raiseValue / Model.BigBlind) * Model.BigBlind, Model.RaiseMax), Model.RaiseMin);
        }
        else
        {
            // Without a drag the value is taken as is, truncated to a whole amount.
            _betMoneyCount = (long)raiseValue;
        }
     
        // Only the tooltip and the raise label are refreshed here; Model.RaiseTo is not updated
        // from the slider.
        _raiseSliderTooltip.text = Utilities.FormatMoneyShort(_betMoneyCount);
        _raiseButton.GetComponentInChildren<LocalizableText>().SetParameter(0, Utilities.FormatMoneyDelimiter(_betMoneyCount));
    }

    private void RaiseSliderPointerClick()
    {
        // The trigger is attached in Start, so the model may not be set yet when a click arrives.
        if(Model != null)
        {
            Singleton<EFGame>.Instance.SetLastRaiseInputMethod(Singleton<TableManager>.Instance.GetGameTableLogic(Model.TableGID), "slider");
        }
    }
}

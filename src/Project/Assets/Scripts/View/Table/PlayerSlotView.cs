using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Generic player slot view.
/// 
/// Refreshes all parts of the slot when its state changes.
/// </summary>
public class PlayerSlotView<TModel, TPlayerSlotController> : View<TModel, TPlayerSlotController>
    where TModel : Model
	where TPlayerSlotController : PlayerSlotController<TModel>, new()
{
	/// <summary>
	/// Sets the money in slot label animated, eses animation labael
	/// </summary>
	[SerializeField]
	protected AnimatedCounter _moneyText;

    /// <summary>
    /// avatar
    /// </summary>
	[SerializeField]
    protected Image _avatarImage;
    [SerializeField]
    protected GameObject _avatarProBorderPanel;
    [SerializeField]
    protected GameObject _avatarProTitlePanel;

    protected SlotState _currentState;
    public SlotState CurrentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            // Saved before assignment so UpdateActionLabel receives the previous state.
            SlotState lastState = _currentState;
            _currentState = value;
            // Every Update hook reads _currentState, which already holds the new value at this
            // point.
            UpdatePlayerName();
            UpdatePlayerAvatar();
            UpdatePlayerGrindItem();
            UpdateSitButton();
            UpdateActionLabel(lastState);
            UpdateCards();
            UpdateMoneyField();
            UpdateTimerView();
            UpdateWinView();
            UpdateWinPercentView();
            UpdateInfoPanel();
            UpdateContextMenu();

            // After a tie, keep the previous state so the back of the cards does not slowly fade into the front.
            if (lastState != SlotState.CLEAN && _currentState == SlotState.CLEAN)
            {
                _currentState = lastState;
            }
        }
    }

    /// <summary>
    /// The hooks do nothing here. Subclasses override only the parts they draw.
    /// </summary>
    protected virtual void UpdatePlayerName()
    {

    }

    protected virtual void UpdatePlayerAvatar()
    {

    }

    protected virtual void UpdatePlayerGrindItem()
    {

    }

    protected virtual void UpdateSitButton()
    {

    }

    protected virtual void UpdateActionLabel(SlotState lastState)
    {

    }

    protected virtual void UpdateCards()
    {

    }

    protected virtual void UpdateMoneyField()
    {

    }

    protected virtual void UpdateTimerView()
    {

    }

    protected virtual void UpdateWinView()
    {

    }

    protected virtual void UpdateWinPercentView()
    {

    }

    protected virtual void UpdateInfoPanel()
    {

    }

    protected virtual void UpdateContextMenu()
    {

    }

    /// <summary>
    /// Not called from the CurrentState setter.
    /// </summary>
    protected virtual void StopTimer()
    {

    }
      

}

/*
 * Tournament rebuy and add-on window. Bind picks one of three modes: a required bankruptcy rebuy
 * (resign shown, close hidden, auto-close countdown), an add-on break (countdown of the break time
 * left), or an ordinary rebuy offer with its amounts in the info text. Button visibility follows
 * the player's money through the OurMoney listener. Each purchase button needs its table action
 * flag and enough money, and the buy-game-chips button appears only when none of the four purchase
 * buttons are shown. Every purchase sends a command through the controller, tagged with the mode's
 * source string, and then closes the window. The timer's end also closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RebuyWindowView : BaseWindowView<RebuyWindowModel, RebuyWindowController<RebuyWindowModel>>
{
    /// <summary>
    /// Countdown passed to the timer in the bankruptcy mode; when it ends, CloseWindow runs.
    /// </summary>
    private const int AUTO_CLOSE_DELAY = 15;

    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private GradientButtonInstantiator _rebuyButton;
    [SerializeField]
    private GradientButtonInstantiator _doubleRebuyButton;
    [SerializeField]
    private GradientButtonInstantiator _resignButton;
    [SerializeField]
    private GradientButtonInstantiator _addonButton;
    [SerializeField]
    private GradientButtonInstantiator _rebuyAddonButton;
    [SerializeField]
    private GradientButtonInstantiator _buyGamechipsButton;
    [SerializeField]
    private LocalizableTextTimer _timer;
    [SerializeField]
    private GameObject _separateLine;
    [SerializeField]
    private LocalizableText _info;

    /// <summary>
    /// Set in Bind to "bankruptcy", "addon_break" or "rebuys" and sent with every request from this
    /// window.
    /// </summary>
    private string _showWindowSource;

    protected override void Awake()
    {
        base.Awake();
        _rebuyButton.OnClick.AddListener(OnRebuyClicked);
        _doubleRebuyButton.OnClick.AddListener(OnDoubleRebuyClicked);
        _addonButton.OnClick.AddListener(OnAddonClicked);
        _rebuyAddonButton.OnClick.AddListener(OnRebuyAddonClicked);
        _resignButton.OnClick.AddListener(OnResignClicked);
        _buyGamechipsButton.OnClick.AddListener(OnBuyGamechpisClicked);
        _closeButton.onClick.AddListener(CloseWindow);
        _timer.OnCountingEndAction += CloseWindow;
    }

    protected override void Bind()
    {
        base.Bind();
        // The bankruptcy-rebuy flag both selects the required mode and gates the double rebuy
        // button.
        var isRequired = Model.TableActionButtons[(int)PlayerAction.EACT_BANKRUPTCY_REBUY];
        Model.OurMoney.AddListener(UpdateButtons);
        _closeButton.gameObject.SetActive(!isRequired);
        _resignButton.gameObject.SetActive(isRequired);
        _separateLine.SetActive(isRequired);
        // Example: with Rebuy 1000, the rebuy, add-on and rebuy-plus-addon buttons show "(" +
        // FormatMoneyShort(1000) + ")", and the double rebuy button shows FormatMoneyShort(2000).
        var doubleRebuyString = Utilities.FormatMoneyShort(Model.Rebuy * 2);
        var rebuyString = Utilities.FormatMoneyShort(Model.Rebuy);
        _rebuyButton.SetRightPanelIDSParameters(new System.Collections.Generic.List<string> { "(" + rebuyString + ")" });
        _doubleRebuyButton.SetRightPanelIDSParameters(new System.Collections.Generic.List<string> { "(" + doubleRebuyString + ")" });
        _addonButton.SetRightPanelIDSParameters(new System.Collections.Generic.List<string> { "(" + rebuyString + ")" });
        _rebuyAddonButton.SetRightPanelIDSParameters(new System.Collections.Generic.List<string> { "(" + rebuyString + ")" });
        // The two timed modes start a countdown; the ordinary rebuy offer has no auto-close.
        if (isRequired)
        {
            _info.IDS = "IDS_REBUY_PANEL_REQUIRED_INFO";
             _timer.StartCounting(AUTO_CLOSE_DELAY);
             _showWindowSource = "bankruptcy";
        }
        else if (Model.BlindsType == BlindsLevelType.ADDON_BREAK)
        {
            _info.IDS = "IDS_TOURNAMENT_ADDON_BREAK_IN_PROGRESS";
            _timer.StartCounting(Model.BreakTimeLeft);
            _showWindowSource = "addon_break";
        }
        else
        {
            _info.IDS = "IDS_TOURNAMENT_REBUY";
            _info.SetParameter(0, Utilities.FormatMoneyShort(Model.Rebuy));
            _info.SetParameter(1, Utilities.FormatMoneyShort(Model.StackRebuy));
            _showWindowSource = "rebuys";
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.OurMoney.RemoveAllListeners(this);
    }

    protected override void OnDestroy()
    {
        _rebuyButton.OnClick.RemoveAllListeners();
        _doubleRebuyButton.OnClick.RemoveAllListeners();
        _addonButton.OnClick.RemoveAllListeners();
        _rebuyAddonButton.OnClick.RemoveAllListeners();
        _resignButton.OnClick.RemoveAllListeners();
        _buyGamechipsButton.OnClick.RemoveAllListeners();
        _closeButton.onClick.RemoveAllListeners();
        // _timer is null-checked before unsubscribing; the button fields are not.
        if(_timer != null)
        {
            _timer.OnCountingEndAction -= CloseWindow;
        }
        base.OnDestroy();   
    }

    /// <summary>
    /// Example: Rebuy 1000, money 1500, rebuy and rebuy-plus-addon flags set. Rebuy shows (1500 ≥
    /// 1000) and rebuy-plus-addon hides (1500 &lt; 2000), so buy-game-chips stays hidden. With
    /// money 500 all four hide and buy-game-chips appears.
    /// </summary>
    private void UpdateButtons(long ourMoney)
    {
        _rebuyButton.gameObject.SetActive(Model.TableActionButtons[(int)PlayerAction.EACT_REBUY] && (ourMoney >= Model.Rebuy));
        _doubleRebuyButton.gameObject.SetActive(Model.TableActionButtons[(int)PlayerAction.EACT_BANKRUPTCY_REBUY] && (ourMoney >= Model.Rebuy * 2));
        _addonButton.gameObject.SetActive(Model.TableActionButtons[(int)PlayerAction.EACT_ADDON] && (ourMoney >= Model.Rebuy));
        _rebuyAddonButton.gameObject.SetActive(Model.TableActionButtons[(int)PlayerAction.EACT_REBUY_ADDON] && (ourMoney >= Model.Rebuy * 2));
        // activeSelf holds the values just set above, so this line must stay after the four
        // SetActive calls.
        _buyGamechipsButton.gameObject.SetActive(!_rebuyButton.gameObject.activeSelf && !_doubleRebuyButton.gameObject.activeSelf &&!_addonButton.gameObject.activeSelf && !_rebuyAddonButton.gameObject.activeSelf);
    }

    /// <summary>
    /// Each handler sends its command before closing, while Model and _showWindowSource are still
    /// bound.
    /// </summary>
    private void OnRebuyClicked()
    {
        Controller.SendRebuyRequest(Model, UserCommandType.EUCMD_TOURNAMENT_REBUY, _showWindowSource);
        CloseWindow();
    }

    private void OnDoubleRebuyClicked()
    {
        Controller.SendRebuyRequest(Model, UserCommandType.EUCMD_TOURNAMENT_REBUY_DOUBLE, _showWindowSource);
        CloseWindow();
    }

    private void OnResignClicked()
    {
        Controller.SendRebuyRequest(Model, UserCommandType.EUCMD_TOURNAMENT_DONT_REBUY, _showWindowSource);
        CloseWindow();
    }

    private void OnAddonClicked()
    {
        Controller.SendRebuyRequest(Model, UserCommandType.EUCMD_TOURNAMENT_ADDON, _showWindowSource);
        CloseWindow();
    }

    private void OnRebuyAddonClicked()
    {
        Controller.SendRebuyRequest(Model, UserCommandType.EUCMD_TOURNAMENT_REBUY_PLUS_ADDON, _showWindowSource);
        CloseWindow();
    }

    private void OnBuyGamechpisClicked()
    {
        Controller.BuyGameChipsClicked();
        CloseWindow();
    }
}

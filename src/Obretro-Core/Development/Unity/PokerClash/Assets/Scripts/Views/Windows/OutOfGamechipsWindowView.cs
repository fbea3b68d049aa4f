/*
 * Offers a way out when the player lacks chips for a table or jackpot arena: a buy button that
 * opens a shop, and a lower-stakes button that joins a cheaper table or arena. The view works out
 * which lower option exists again whenever either bankroll value changes. For arenas it asks the
 * arena model for affordable arenas of the template; for tables it scans stakes sorted by small
 * blind. Each click closes the window first and then acts through the controller, which calls
 * ViewsManager and ConnectionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class OutOfGamechipsWindowController<TModel> : Controller<TModel> where TModel : Model
{
    /// <summary>
    /// "out_of_gamechips_window" is passed as the source to whichever shop opens.
    /// </summary>
    public void OpenShop(bool openGoldShop)
    {
        if (openGoldShop)
        {
            Singleton<ViewsManager>.Instance.ShowGoldShop("out_of_gamechips_window");
            return;
        }
        Singleton<ViewsManager>.Instance.ShowGamechipsShop("out_of_gamechips_window");
    }

    public void OpenTableOnLowerStake(int stakeId, GameType gameType, long buyIn, bool isArena)
    {
        // For arenas the id is a template id, sent as a tournament join command; buyIn is not used
        // on that path.
        if (isArena)
        {
            Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendUserCommandMessage(UserCommandType.EUCMD_TOURNAMENT_JOIN_BY_TEMPLATE, stakeId);
            return;
        }
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendQuickStartMessage(stakeId, gameType, buyIn);
    }

    public void CloseTable(String tableGID)
    {
        Singleton<ConnectionManager>.Instance.DisconnectFromTable(tableGID);
    }
}

internal class OutOfGamechipsWindowModel : Model
{
    public string Message;
    public string TableGID;
    public bool CloseTable;
    /// <summary>
    /// -1 until set; used only for arena lookups.
    /// </summary>
    public int TemplateId = -1;

    public ObservableField<long> Bankroll = new ObservableField<long>();
    public ObservableField<int> BankrollGold = new ObservableField<int>();

    /// <summary>
    /// Table stakes keyed by id; read only when IsArena is false.
    /// </summary>
    public Dictionary<int, TableStakeConfig> StakesConfigs;
    public GameType GameType;

    public bool IsArena;
}

/// <summary>
/// When player have no gamechips to play - this window appears
/// </summary>
internal class OutOfGamechipsWindowView : BaseWindowView<OutOfGamechipsWindowModel, OutOfGamechipsWindowController<OutOfGamechipsWindowModel>>
{
    [SerializeField]
    private LocalizableText _headerText;
    [SerializeField]
    private Text _messageText;
    [SerializeField]
    private GradientButtonInstantiator _buyGamechipsButton;
    [SerializeField]
    private GradientButtonInstantiator _lowerStakesButton;
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Sprite _gamechipsIcon;
    [SerializeField]
    private Sprite _goldIcon;

    /// <summary>
    /// Stakes in ascending small-blind order, built in Bind for tables only; it stays null for
    /// arenas.
    /// </summary>
    private List<TableStakeConfig> _tableStakeConfigList;

    /// <summary>
    /// Stake id or arena template id chosen by CheckAffordToLowerStakeTable and sent when the
    /// lower-stakes button is clicked.
    /// </summary>
    private Int32 _lowerStakeId;

    protected override void Awake()
    {
        base.Awake();
        _lowerStakesButton.OnClick.AddListener(OnLowerStakesClick);
        _closeButton.onClick.AddListener(CloseWindow);
        _buyGamechipsButton.OnImmediateClick.AddListener(OnBuyGamechipsClick);        
    }

    protected override void Bind()
    {
        base.Bind();
        _messageText.text = Model.Message;
        if (!Model.IsArena)
        {
            _tableStakeConfigList = Model.StakesConfigs.Values.ToList().OrderBy(c => c.SmallBlind).ToList();
        }
        // A change in either bankroll works out again which lower option can be offered.
        Model.Bankroll.AddListener((long value) => CheckAffordToLowerStakeTable(), true);
        Model.BankrollGold.AddListener((int value) => CheckAffordToLowerStakeTable(), true);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.Bankroll.RemoveAllListeners(this);
        Model.BankrollGold.RemoveAllListeners(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _lowerStakesButton.OnClick.RemoveAllListeners();
        _closeButton.onClick.RemoveAllListeners();
        _buyGamechipsButton.OnImmediateClick.RemoveAllListeners();
    }
    
    private void OnBuyGamechipsClick()
    {
        CloseWindow();
        // The gold shop opens only for an arena whose buy-in type is "gift_points"; every other
        // case opens the gamechips shop.
        Controller.OpenShop(Model.IsArena && Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(Model.TemplateId).BuyinType == "gift_points");
    }

    private void OnLowerStakesClick()
    {
        CloseWindow();
        // A buy-in of 0 is passed, and the current table is closed after the new one is requested.
        Controller.OpenTableOnLowerStake(_lowerStakeId, Model.GameType, 0L, Model.IsArena);
        Controller.CloseTable(Model.TableGID);
    }

    private void CheckAffordToLowerStakeTable()
    {
        if (Model.IsArena)
        {
            JackpotArenaConfig parentArenaConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetJackpotArenaConfig(Model.TemplateId);
            // Candidate arenas are filtered by the player's current gamechips and gold from
            // PlayerManager, not by the model's bankroll fields.
            List<JackpotArenaConfig> arenaList = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetAvailableArenaList(Model.TemplateId, 
                Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.Value, Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.Value);
            // A "gc" buy-in shows the gamechip icon, header and buy label; any other buy-in type
            // shows the gold versions.
            _buyGamechipsButton.Icon = parentArenaConfig.BuyinType == "gc" ? _gamechipsIcon : _goldIcon;
            _headerText.IDS = parentArenaConfig.BuyinType == "gc" ? "IDS_MOREGC_HEADER" : "IDS_MOREGOLD_HEADER";
            _buyGamechipsButton.SetRightPanelIDS(parentArenaConfig.BuyinType == "gc" ? "IDS_CONTEXT_MENU_BUY" : "IDS_BUY_GOLD_ICON_TOOLTIP");
            if (arenaList.Count > 0)
            {
                // The last entry of the available list is the one offered.
                JackpotArenaConfig arenaToOpen = arenaList[arenaList.Count - 1];
                _lowerStakeId = arenaToOpen.TemplateId;
                _lowerStakesButton.gameObject.SetActive(true);
            }
            else
            {
                _lowerStakesButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Scans from the highest small blind down and takes the first stake whose big blind
            // times 40 fits the bankroll. For example, with a bankroll of 5000 and big blinds 100,
            // 200 and 500, 20000 and 8000 fail but 4000 fits, so the 100 stake is chosen.
            for (var i = _tableStakeConfigList.Count - 1; i >= 0; --i)
            {
                if (_tableStakeConfigList[i].BigBlind * 40L <= Model.Bankroll.Value)
                {
                    _lowerStakeId = _tableStakeConfigList[i].StakesID;
                    _lowerStakesButton.gameObject.SetActive(true);
                    _headerText.IDS = "IDS_MOREGC_HEADER_RUNNING";
                    return;
                }
            }
            // Reached only when no stake fits, including when the list is empty; the lower-stakes
            // button is then hidden.
            _buyGamechipsButton.SetRightPanelIDS("IDS_CONTEXT_MENU_BUY");
            _lowerStakesButton.gameObject.SetActive(false);
            _headerText.IDS = "IDS_MOREGC_HEADER";
        }
    }
}

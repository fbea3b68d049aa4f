/*
 * Runs the top bar of the dashboard. It wires the buttons to view-opening calls and mirrors the
 * player's gamechips and gold into animated counters. It shows a missions badge and a progress
 * badge for VIP, cash or arena grind, picked from the current view and table. Awake subscribes to
 * events on several singletons and then calls each handler once, so the UI reflects state that
 * already exists. Most grind-related events funnel into UpdateGrindPanel, which asks GetGrindType
 * which source to read. OnDestroy detaches the same handlers and skips any manager whose Instance
 * is already null.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour
{
    [SerializeField]
    private SpriteFromUrlDownloader _avatarImageDownloader;
    [SerializeField]
    private Button _avatarButton;
    [SerializeField]
    private Button _grindButton;
    [SerializeField]
    private Button _missionsButton;
    [SerializeField]
    private Button _addGamechipsButton;
    [SerializeField]
    private Button _addGoldButton;
    [SerializeField]
    private Button _gamechipsShopSmallButton;
    [SerializeField]
    private Button _goldShopSmallButton;
    [SerializeField]
    private Button _shopBigButton;
    [SerializeField]
    private Button _settingsButton;

    [SerializeField]
    private Image _avatarMaskImage;
    [SerializeField]
    private Image _grindMaskImage;
    [SerializeField]
    private Image _missionsMaskImage;
    [SerializeField]
    private Image _addGamechipsMaskImage;
    [SerializeField]
    private Image _addGoldMaskImage;
    [SerializeField]
    private Image _shopSmallMaskImage;
    [SerializeField]
    private Image _shopBigMaskImage;
    [SerializeField]
    private Image _settingsMaskImage;

    [SerializeField] 
    private AnimatedCounter _gamechipsAnimatedCounter;
    [SerializeField]
    private AnimatedCounter _goldAnimatedCounter;

    [SerializeField]
    private Text _grindLevel;
    [SerializeField] 
    private Image _grindIcon;
    [SerializeField]
    private Image _grindProgress;
    
    [SerializeField]
    private Text _missionCounter;
    [SerializeField]
    private GameObject _missionPanel;

    [SerializeField]
    private Sprite _vipSprite;
    [SerializeField] 
    private Sprite _cashGrindSprite;
    [SerializeField]
    private Sprite _arenaGrindSprite;

    [SerializeField]
    private Image _background;
    [SerializeField]
    private RectTransform _dashboardShopBigButtonParent;
    [SerializeField]
    private RectTransform _gameShopBigButtonParent;
    [SerializeField]
    private RectTransform _dashboardButtonsParent;
    
    [SerializeField]
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Used for both the fade-out and the fade-in in OnViewChanged, so one view change takes about
    /// 0.5 seconds before the panel is fully visible again.
    /// </summary>
    private const float FADE_DURATION = 0.25f;

    public void Awake()
    {
        // The badge starts hidden; UpdateMissions below shows it again only when the claimable
        // count is above zero.
        _missionPanel.gameObject.SetActive(false);

        _avatarButton.onClick.AddListener(OnAvatarClick);
        _grindButton.onClick.AddListener(OnGrindClick);
        _missionsButton.onClick.AddListener(OnMissionsClick);
        _addGamechipsButton.onClick.AddListener(OpenGamechipsShop);
        _addGoldButton.onClick.AddListener(OpenGoldShop);
        _gamechipsShopSmallButton.onClick.AddListener(OpenGamechipsShop);
        _goldShopSmallButton.onClick.AddListener(OpenGoldShop);
        // The big shop button opens the gamechips shop, the same as the add-gamechips button and
        // the small gamechips button.
        _shopBigButton.onClick.AddListener(OpenGamechipsShop);
        _settingsButton.onClick.AddListener(OnSettingsClick);

        // The button starts disabled; ActiveMissionButton, called at the end of Awake and on
        // mission add or remove, enables it once the mission list is non-empty.
        _missionsButton.interactable = false; 

        Singleton<PlayerManager>.Instance.OurPlayerID.AddListener(OnOurPlayerIdValueChange, true);
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(OnPlayerMoneyValueChange, true);
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.AddListener(OnPlayerGoldValueChange, true);

        // With this threshold, raycasts hit these images only where the sprite's alpha is at least
        // 0.95, so clicks on transparent parts of the mask shapes pass through.
        _avatarMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _grindMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _missionsMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _addGamechipsMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _addGoldMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _shopSmallMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _shopBigMaskImage.alphaHitTestMinimumThreshold = 0.95f;
        _settingsMaskImage.alphaHitTestMinimumThreshold = 0.95f;

        Singleton<ViewsManager>.Instance.OnViewChanged += OnViewChanged;
        // Subscribing alone would not reflect the view that is already current, so the handler
        // runs once here; this also starts a fade and refreshes the grind panel.
        OnViewChanged(Singleton<ViewsManager>.Instance.CurrentViewType);

        Singleton<VIPManager>.Instance.OnVIPStatusUpdate += OnVipStatusUpdate;
        OnVipStatusUpdate(Singleton<VIPManager>.Instance.VipStatus);

        Singleton<GrindManager>.Instance.OnCashGrindChanged += OnCashGrindUpdate;
        Singleton<GrindManager>.Instance.OnCashGrindPointsAdded += OnCashGrindPointsAdded;
        // The arena event is bound straight to UpdateGrindPanel, while the other grind events go
        // through wrappers that drop their arguments.
        Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged += UpdateGrindPanel;
        Singleton<TableManager>.Instance.OnCurrentTableGIDChanged += OnCurrentTableChanged;

        // Builds the grind panel once from current state, now that every grind-related event is
        // subscribed.
        UpdateGrindPanel();

        Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemAdded += OnMissionAdded;
        Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemUpdated += OnMissionUpdated;
        Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemRemoved += OnMissionRemoved;
        UpdateMissions();
        ActiveMissionButton();
        
        Singleton<ShopService>.Instance.OnShopReady += OnShopReady;
        // Called directly so the shop buttons get the right interactable state even if the shop
        // became ready before this subscription.
        OnShopReady();
    }

    public void OnDestroy()
    {
        // Each manager block is guarded, because a singleton can already be null when this object
        // is torn down. The guard then skips its unsubscriptions rather than throwing.
        if (Singleton<PlayerManager>.Instance != null)
        {
            Singleton<PlayerManager>.Instance.OurPlayerID.RemoveListener(OnOurPlayerIdValueChange);
            Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(OnPlayerMoneyValueChange);
            Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.RemoveListener(OnPlayerGoldValueChange);
        }

        // The buttons are serialized references on this panel, so their listeners are removed
        // without a null check.
        _avatarButton.onClick.RemoveListener(OnAvatarClick);
        _grindButton.onClick.RemoveListener(OnGrindClick);
        _missionsButton.onClick.RemoveListener(OnMissionsClick);
        _addGamechipsButton.onClick.RemoveListener(OpenGamechipsShop);
        _addGoldButton.onClick.RemoveListener(OpenGoldShop);
        _gamechipsShopSmallButton.onClick.RemoveListener(OpenGamechipsShop);
        _goldShopSmallButton.onClick.RemoveListener(OpenGoldShop);
        _shopBigButton.onClick.RemoveListener(OpenGamechipsShop);
        _settingsButton.onClick.RemoveListener(OnSettingsClick);

        if (Singleton<ViewsManager>.Instance != null)
        {
            Singleton<ViewsManager>.Instance.OnViewChanged -= OnViewChanged;
        }

        if (Singleton<VIPManager>.Instance != null)
        {
            Singleton<VIPManager>.Instance.OnVIPStatusUpdate -= OnVipStatusUpdate;
        }

        if (Singleton<GrindManager>.Instance != null)
        {
            Singleton<GrindManager>.Instance.OnCashGrindChanged -= OnCashGrindUpdate;
            Singleton<GrindManager>.Instance.OnCashGrindPointsAdded -= OnCashGrindPointsAdded;
            Singleton<GrindManager>.Instance.OnJackpotArenaGrindChanged -= UpdateGrindPanel;
        }

        if (Singleton<TableManager>.Instance != null)
        {
            Singleton<TableManager>.Instance.OnCurrentTableGIDChanged -= OnCurrentTableChanged;
        }

        if (Singleton<DashboardModelsContainer>.Instance != null)
        {
            Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemAdded -= OnMissionAdded;
            Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemUpdated -= OnMissionUpdated;
            Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.ItemRemoved -= OnMissionRemoved;
        }

        if (Singleton<ShopService>.Instance != null)
        {
            Singleton<ShopService>.Instance.OnShopReady -= OnShopReady;
        }
    }

    /// <summary>
    /// All five shop-opening buttons share one flag, so they are enabled or disabled together.
    /// </summary>
    private void OnShopReady()
    {
        bool isShopReadyToShow = Singleton<ShopService>.Instance.IsShopReadyToShow();
        _addGamechipsButton.interactable = isShopReadyToShow;
        _addGoldButton.interactable = isShopReadyToShow;
        _gamechipsShopSmallButton.interactable = isShopReadyToShow;
        _goldShopSmallButton.interactable = isShopReadyToShow;
        _shopBigButton.interactable = isShopReadyToShow;
    }

    private void UpdateGrindPanel()
    {
        // Any exception is logged and swallowed, so a failed refresh does not escape into the
        // event invocation of the manager that triggered it.
        try
        {
            GrindType grindType = GetGrindType();
            
            var tableGameLogic = Singleton<TableManager>.Instance.GetGameTableLogic(Singleton<TableManager>.Instance.CurrentTableGID);
            var viewType = Singleton<ViewsManager>.Instance.CurrentViewType;

            // These defaults stay on screen when the chosen grind source is null: level "1" and an
            // empty bar.
            string grindLevel = "1";
            float grindPercentage = 0;
            
            switch (grindType)
            {
                case GrindType.VIP:
                    _grindIcon.sprite = _vipSprite;
                    var vipStatus = Singleton<VIPManager>.Instance.VipStatus;
                    if (vipStatus != null)
                    {
                        bool isMaximumLevel = Singleton<VIPManager>.Instance.IsCompleted();
                        // Levels are shown one-based, so CurrentLevel 0 displays "1".
                        grindLevel = (vipStatus.CurrentLevel + 1).ToString();
                        // At the maximum level the bar is full whatever the points. Otherwise, for
                        // example, 150 Points of 600 PointRequired gives a fill of 0.25.
                        grindPercentage = isMaximumLevel ? 1 : ((float)vipStatus.Points / vipStatus.PointRequired);
                    }
                    break;
                case GrindType.CASH:
                    _grindIcon.sprite = _cashGrindSprite;
                    if (Singleton<GrindManager>.Instance.CashGrind != null)
                    {
                        grindLevel =  (Singleton<GrindManager>.Instance.CashGrind.GetCurrentLevel() + 1).ToString();
                        grindPercentage = Singleton<GrindManager>.Instance.CashGrind.GetCurrentLevelProgress();
                    }
                    break;
                case GrindType.ARENA:
                    _grindIcon.sprite = _arenaGrindSprite;
                    if (Singleton<GrindManager>.Instance.JackpotArenaGrind != null)
                    {
                        grindLevel = (Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentMilestone() + 1).ToString();
                        // The arena percent runs 0 to 100 while fillAmount takes 0 to 1, so a
                        // value of 40 becomes 0.4.
                        grindPercentage = Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentMilestonePercent() / 100f;
                    }
                    break;
            }

            _grindLevel.text = grindLevel;
            _grindProgress.fillAmount = grindPercentage;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private void OnMissionAdded(MissionModel model)
    {
        UpdateMissions();
        ActiveMissionButton();
    }

    /// <summary>
    /// An update can change how many missions are claimable but not how many exist, so only the
    /// counter is refreshed and the button state is left as is.
    /// </summary>
    private void OnMissionUpdated(int index, MissionModel model)
    {
        UpdateMissions();
    }

    private void OnMissionRemoved(MissionModel model)
    {
        UpdateMissions();
        ActiveMissionButton();
    }

    /// <summary>
    /// Counts only missions ready to claim; with 3 ready the badge reads "3", and with 0, or a
    /// missing container or model, it is hidden.
    /// </summary>
    private void UpdateMissions()
    {
        int missionsCount = 0;
        if (Singleton<DashboardModelsContainer>.Instance != null &&
            Singleton<DashboardModelsContainer>.Instance.MissionsModel != null)
        {
            missionsCount = Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionsReadyToClaim;
        }

        _missionCounter.text = missionsCount.ToString();
        _missionPanel.gameObject.SetActive(missionsCount > 0);
    }

    /// <summary>
    /// Depends on the total mission count, not on the claimable count, so the button can be enabled
    /// while the badge is hidden.
    /// </summary>
    private void ActiveMissionButton()
    {
        _missionsButton.interactable = Singleton<DashboardModelsContainer>.Instance != null &&
                                       Singleton<DashboardModelsContainer>.Instance.MissionsModel != null &&
                                       Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.Count > 0;
    }

    /// <summary>
    /// The table, status and level-up arguments are ignored; the panel is rebuilt from the
    /// GrindManager's current state.
    /// </summary>
    private void OnCashGrindPointsAdded(string tableGID, CashGrindStatus cashGrindStatus, bool levelUp)
    {
        UpdateGrindPanel();
    }

    private void OnCashGrindUpdate(CashGrind grind)
    {
        UpdateGrindPanel();
    }
    
    private void OnVipStatusUpdate(VIPProgramInfo info)
    {
        UpdateGrindPanel();
    }

    private void OnCurrentTableChanged(string gid)
    {
        UpdateGrindPanel();
    }

    private void OnViewChanged(ViewsManager.ViewType viewType)
    {
        // Killing running tweens on the canvas group stops a fade still in progress. Under
        // DOTween's default kill, that fade's OnComplete does not run, so after rapid view changes
        // only the latest layout is applied.
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0, FADE_DURATION).OnComplete(() =>
        {
            // The layout changes run inside OnComplete, so the reparenting and toggling happen
            // while the panel is fully faded out.
            _shopBigButton.transform.SetParent(viewType == ViewsManager.ViewType.DASHBOARD
                ? _dashboardShopBigButtonParent
                : _gameShopBigButtonParent);
            _dashboardButtonsParent.gameObject.SetActive(viewType == ViewsManager.ViewType.DASHBOARD);
            // The game parent is active only in the TABLES view and the dashboard parent only in
            // DASHBOARD, so any other view shows neither group.
            _gameShopBigButtonParent.gameObject.SetActive(viewType == ViewsManager.ViewType.TABLES);
            _background.gameObject.SetActive(viewType == ViewsManager.ViewType.DASHBOARD);
            _canvasGroup.DOFade(1, FADE_DURATION);
        });
        // Runs right away rather than after the fade, so the grind badge updates while the panel
        // is fading out.
        UpdateGrindPanel();
    }

    private void OnAvatarClick()
    {
        Singleton<ViewsManager>.Instance.ShowProfileView(0);
    }

    private void OnGrindClick()
    {
        // Uses the same choice as UpdateGrindPanel, so the click opens the view that matches the
        // icon on screen. For cash and arena it passes the current milestone to the collection
        // view.
        switch (GetGrindType())
        {
            case GrindType.VIP:
                Singleton<ViewsManager>.Instance.ShowProfileView(2);
                break;
            case GrindType.CASH:
                Singleton<ViewsManager>.Instance.ShowCashGrindCollectionView(Singleton<GrindManager>.Instance.CashGrind.GetCurrentMilestone());
                break;
            case GrindType.ARENA:
                Singleton<ViewsManager>.Instance.ShowArenaGrindCollectionView(Singleton<GrindManager>.Instance.JackpotArenaGrind.GetCurrentMilestone());
                break;
        }
    }

    private void OnMissionsClick()
    {
        Singleton<ViewsManager>.Instance.ShowMissionsView();
    }

    private void OpenGamechipsShop()
    {
        Singleton<ViewsManager>.Instance.ShowGamechipsShop("top_panel");
    }

    private void OpenGoldShop()
    {
        Singleton<ViewsManager>.Instance.ShowGoldShop("top_panel");
    }

    private void OnSettingsClick()
    {
        Singleton<ViewsManager>.Instance.ShowSettingsView();
    }
    
    private void OnPlayerMoneyValueChange(long money)
    {
        // Only the target is set; the counter component handles how the displayed number moves to
        // it.
        _gamechipsAnimatedCounter.TargetValue = money;
    }

    private void OnPlayerGoldValueChange(int gold)
    {
        _goldAnimatedCounter.TargetValue = gold;
    }

    private void OnOurPlayerIdValueChange(int id)
    {
        // The request is asynchronous; the avatar URL is handed to the downloader only when the
        // callback delivers the player info.
        Singleton<PlayerManager>.Instance.RequestBasicPlayerInfoAsync(id, info =>
        {
            _avatarImageDownloader.URL = info.AvatarURL;
        });
    }

    /// <summary>
    /// Returns CASH or ARENA only in the TABLES view with a non-null table logic of that kind. A
    /// table flagged as both counts as CASH, and every other case, including the dashboard, falls
    /// back to VIP.
    /// </summary>
    private GrindType GetGrindType()
    {
        var tableGameLogic = Singleton<TableManager>.Instance.GetGameTableLogic(Singleton<TableManager>.Instance.CurrentTableGID);
        var viewType = Singleton<ViewsManager>.Instance.CurrentViewType;

        if (viewType == ViewsManager.ViewType.TABLES && tableGameLogic != null &&
            (tableGameLogic.IsCashTable || tableGameLogic.IsJackpotArena))
        {
            if (tableGameLogic.IsCashTable)
            {
                return GrindType.CASH;
            }
            else
            {
                return GrindType.ARENA;
            }
        }
        
        return GrindType.VIP;
    }

    /// <summary>
    /// Selects which data source and icon the grind badge and the grind button use.
    /// </summary>
    private enum GrindType
    {
        VIP,
        CASH,
        ARENA
    }
}

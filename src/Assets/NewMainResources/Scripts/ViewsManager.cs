/*
 * Switches the app between a dashboard mode and a tables mode, and opens views inside two
 * ScrollSnap containers: a dashboard one and a downward one layered over it. A mode change swaps
 * the background, cross-fades canvases through CanvasGroup tweens and raises OnViewChanged. All
 * opening and closing of containers goes through the two Set...ScrollSnapState methods, which keep
 * the flags, the enabled components, the canvases and the events in step. Start wires the
 * back-to-none events and enters dashboard mode. Update maps Escape to closing a window, going
 * back, a close-table prompt or a quit prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Internal;
using DG.Tweening;

public  class ViewsManager : Singleton<ViewsManager>
{

    #region Declaration

    public enum ViewType
    {
        NONE,
        DASHBOARD,
        TABLES
    }

    /// <summary>
    /// Raised only from SetViewType, and only when the mode actually changes.
    /// </summary>
    public System.Action<ViewType> OnViewChanged;

    /// <summary>
    /// Both events are raised on every call to their setter, even when the state is unchanged.
    /// </summary>
    public System.Action<bool> OnDashboardScrollSnapActive;
    public System.Action<bool> OnDownwardScrollSnapActive;

    [SerializeField]
    private ScrollSnap _dashboardScrollSnap;
    
    [SerializeField]
    private ScrollSnap _downwardScrollSnap;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Sprite _dashboardBackgroundSprite;

    [SerializeField]
    private Sprite _tablesBackgroundSprite;

    [SerializeField]
    private Canvas _dashboardCanvas;

    [SerializeField]
    private Canvas _dashboardScrollCanvas;

    [SerializeField]
    private Canvas _tablesCanvas;

    [SerializeField]
    private Canvas _downwardScrollCanvas;

    [SerializeField]
    private Canvas _backButtonsCanvas;

    [SerializeField]
    private CanvasScaler _topPanelCanvasScaler;

    [SerializeField]
    private CanvasScaler _dashboardCanvasScaler;

    [SerializeField]
    private CanvasScaler _notificationCanvasScaler;

    [SerializeField]
    private PokerViewsConfigurator _configurator;

    /// <summary>
    /// Stays NONE until Start, so the first SetViewType(DASHBOARD) counts as a change and runs the
    /// full switch.
    /// </summary>
    private ViewType _viewType = ViewType.NONE;

    /// <summary>
    /// These flags mean the container is logically open. In dashboard mode, ShowDownwardView
    /// disables the dashboard ScrollSnap component but leaves its flag true.
    /// </summary>
    private bool _dashboardScrollSnapActive = false;
    private bool _downwardScrollSnapActive = false;

    #endregion

    #region Getters

    public ViewType CurrentViewType { get { return _viewType; } }
    public PokerViewsConfigurator Configurator { get { return _configurator; } }
    public bool IsDashboardScrollSnapActive { get { return _dashboardScrollSnapActive; } }
    public bool IsDownwardScrollSnapActive { get { return _downwardScrollSnapActive; } }

    #endregion

    #region Initialization

    private void InitializeScrollSnaps()
    {
        _configurator.InitializeDashboardScrollSnap(_dashboardScrollSnap);
        _configurator.InitializeDownwardScrollSnap(_downwardScrollSnap);
    }

    #endregion

    #region ScrollSnap actions

    /// <summary>
    /// Has an effect only in tables mode; on the dashboard, the containers stay as they are.
    /// </summary>
    public void CloseScrollSnapOnTable()
    {
        if (CurrentViewType == ViewType.TABLES)
        {
            CloseActiveScrollSnap();
        }
    }

    public void CloseActiveScrollSnap()
    {
        if (_dashboardScrollSnapActive)
        {
            SetDashboardScrollSnapState(false);
        }

        if (_downwardScrollSnapActive)
        {
            SetDownwardScrollSnapState(false);
        }
    }

    public ScrollSnap GetDashboardScrollSnap()
    {
        return _dashboardScrollSnap;
    }

    #endregion

    #region OpenViews

    public void ShowDashboard()
    {
        SetViewType(ViewType.DASHBOARD);
        _dashboardScrollSnap.GoToViewImmediately(_configurator.PlayView);
    }

    public void ShowTables()
    {
        SetViewType(ViewType.TABLES);
    }

    public void ShowNewsView()
    {
        ShowDashboardView(_configurator.NewsView);
    }

    public void ShowPlayView()
    {
        ShowDashboardView(_configurator.PlayView);
    }

    /// <summary>
    /// Opens the players panel on the career view before scrolling to it, so the panel is ready
    /// when the view appears.
    /// </summary>
    public void ShowProfileView(ObservableList<Buddy> BuddiesList, PlayersPanelType panelType, int playerID)
    {
        _configurator.CareerView.gameObject.GetComponent<CareerView>().OpenPlayersPanel(BuddiesList, panelType, playerID);
        ShowDashboardView(_configurator.CareerView);
    }

    public void ShowChooseStakesSubView()
    {
        ShowDashboardView(_configurator.ChooseStakesSubView);
    }

    public void ShowChooseArenaSubView()
    {
        ShowDashboardView(_configurator.ChooseArenaSubView);
    }

    public void ShowTournamentListView(TournamentsFilterType filterType, int tournamentId = -1)
    {
        // Resets MainTournamentId and sets the filter and target id on the shared model. Update is
        // invoked only if a handler is attached.
        TournamentListModel listModel = Singleton<DashboardModelsContainer>.Instance.TournamentListModel;
        listModel.Filter = filterType;
        listModel.TournamentIdToSelect = tournamentId;     
        listModel.MainTournamentId = -1;

        if (listModel.Update != null)
        {
            listModel.Update();
        }

        ShowDashboardView(_configurator.TournamentsListView);
    }

    public void ShowProfileView(int page)
    {
        // coverAllViews is true only when the career view is already the current dashboard view.
        bool coverAllViews = _dashboardScrollSnap.GetCurrentView() == _configurator.CareerView;
        Singleton<DashboardModelsContainer>.Instance.CareerModel.SelectPage(page, coverAllViews);
        ShowDashboardView(_configurator.CareerView);
    }

    public void ShowArenaGrindCollectionView(int level)
    {
        Singleton<DashboardModelsContainer>.Instance.ArenaGrindCollectionModel.Level.Value = level;
        ShowDownwardView(_configurator.ArenaGrindCollectionView);
    }

    public void ShowCashGrindCollectionView(int level)
    {
        Singleton<DashboardModelsContainer>.Instance.CashGrindCollectionModel.Level.Value = level;
        ShowDownwardView(_configurator.CashGrindCollectionView);
    }

    public void ShowGamechipsShop(string source)
    {
        ShowShopView(source, ShopModel.ShopCategory.GAMECHIPS);
    }

    public void ShowGoldShop(string source)
    {
        ShowShopView(source, ShopModel.ShopCategory.GOLD);
    }

    public void ShowShopView(string source, ShopModel.ShopCategory shopCategory = ShopModel.ShopCategory.SPECIAL_OFFER)
    {
        // An active first-time offer overrides the requested category.
        if (Singleton<SpecialOfferManager>.Instance.FirstTimeOfferAcive)
        {
            shopCategory = ShopModel.ShopCategory.SPECIAL_OFFER;
        }

        Singleton<DashboardModelsContainer>.Instance.ShopModel.ActiveShopType.ForceValue = shopCategory;
        ShowDownwardView(_configurator.ShopView);
        // Any category other than GOLD or GAMECHIPS is reported as "special_offer". The VIP level
        // is sent plus one.
        string category = shopCategory == ShopModel.ShopCategory.GOLD ? "gold" : shopCategory == ShopModel.ShopCategory.GAMECHIPS ? "gamechips" : "special_offer";
        Singleton<AnalyticsManager>.Instance.Send(Singleton<EFShop>.Instance.CreateShopOpenEvent(source, category, "none", Singleton<VIPManager>.Instance.VipStatus.CurrentLevel + 1));
    }

    public void ShowSettingsView()
    {
        var settingsModel = Singleton<DashboardModelsContainer>.Instance.SettingsModel;
        int pageToSelect = settingsModel.SelectedPage;

        // Tables mode always selects page 3, and on the dashboard page 3 falls back to 0; e.g.
        // page 3 on the dashboard becomes 0, and page 1 stays 1.
        if(CurrentViewType == ViewType.TABLES)
        {
            pageToSelect = 3;
        }
        else if(settingsModel.SelectedPage == 3)
        {
            pageToSelect = 0;
        }

        // OnPageSelect fires only when the page actually changes.
        if(settingsModel.SelectedPage != pageToSelect)
        {
            settingsModel.SelectedPage = pageToSelect;
            if(settingsModel.OnPageSelect != null)
            {
                settingsModel.OnPageSelect(settingsModel.SelectedPage, false);
            }
        }

        ShowDownwardView(_configurator.SettingsView);
    }

    public void ShowMissionsView()
    {
        ShowDownwardView(_configurator.MissionView);
    }

    #endregion

    #region BackViews

    public void GoBack()
    {
        // Checks the downward container first because it lies over the dashboard one.
        if (_downwardScrollSnapActive)
        {
            _downwardScrollSnap.GoBack();
        }
        else if (_dashboardScrollSnapActive)
        {
            _dashboardScrollSnap.GoBack();
        }
    }

    public void ShowDashboardView(SwipeableView view)
    {
        // A transition is used only when the dashboard container was closed. Opening it always
        // closes the downward container, and the second GoToView argument tells whether the table
        // is behind it.
        bool useTransition = !_dashboardScrollSnapActive;
        SetDashboardScrollSnapState(true);
        SetDownwardScrollSnapState(false);
        _dashboardScrollSnap.GoToView(view, _viewType == ViewType.TABLES, useTransition, false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Unhooks the handlers added in Start. The news listener is removed only if the factory
        // instance still exists.
        _dashboardScrollSnap.OnMoveToNoneView -= OnDashboardScrollSnapBack;
        _downwardScrollSnap.OnMoveToNoneView -= OnDownwardScrollSnapBack;

        if (Singleton<NewsItemFactory>.Instance != null)
        {
            Singleton<NewsItemFactory>.Instance.NewsCount.RemoveListener(UpdateNews);
        }
    }

    #endregion

    private void Start()
    {
        // initialize
        _dashboardScrollSnap.OnMoveToNoneView += OnDashboardScrollSnapBack;
        _downwardScrollSnap.OnMoveToNoneView += OnDownwardScrollSnapBack;

        _downwardScrollSnap.HorizontalSwipeEnabled = false;
        _downwardScrollSnap.CanBackFromRootView = true;
        _downwardScrollSnap.UseFade = true;

        InitializeScrollSnaps();
        SetViewType(ViewType.DASHBOARD);
        _backButtonsCanvas.gameObject.SetActive(true);
        
        // A 4:3 screen (1.333) gives a match of 0, a 3:2 screen (1.5) gives 0.25, and 16:9 (1.777)
        // keeps 1. A CanvasScaler match of 0 follows width and 1 follows height.
        float screenratio = (float)Screen.width / (float)Screen.height;
        float scalingRatio = 1;

        if (screenratio <= ASPECT_RATIO_THRESHOLD_4_3)
        {
            scalingRatio = 0;
        }
        else if (screenratio <= ASPECT_RATIO_THRESHOLD_3_2)
        {
            scalingRatio = 0.25f;
        }

        _topPanelCanvasScaler.matchWidthOrHeight = scalingRatio;
        _dashboardCanvasScaler.matchWidthOrHeight = scalingRatio;
        _notificationCanvasScaler.matchWidthOrHeight = scalingRatio;

        // The news count decides whether NewsView can be shown.
        Singleton<NewsItemFactory>.Instance.NewsCount.AddListener(UpdateNews, true);
    }

    private const float CANVAS_FADE_DURATION = 0.25f;
    private const float ASPECT_RATIO_THRESHOLD_3_2 = 1.51f;
    private const float ASPECT_RATIO_THRESHOLD_4_3 = 1.3433334f;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // An open window takes Escape first, and only the window closes.
            if (Singleton<WindowsManager>.Instance.IsWindowActive)
            {
                Singleton<WindowsManager>.Instance.CloseWindow();
            }
            else
            {
                bool openQuitWindow = false;
                if (!_downwardScrollSnapActive)
                {
                    // Offers quitting only at the dashboard root, with the dashboard container
                    // open and backing out of the root disallowed, which
                    // SetDashboardScrollSnapState sets for dashboard mode.
                    if (_viewType == ViewType.DASHBOARD && _dashboardScrollSnapActive && !_dashboardScrollSnap.CanBackFromRootView && _dashboardScrollSnap.IsCurrentViewRoot())
                    {
                        openQuitWindow = true;
                    }

                    // At a table with no container open, Escape asks to close the current table if
                    // it has logic. The return skips GoBack even when no window is shown.
                    if (_viewType == ViewType.TABLES && !_dashboardScrollSnapActive)
                    {
                        string tableGid = Singleton<TableManager>.Instance.CurrentTableGID;
                        GameTableLogic tableLogic = Singleton<TableManager>.Instance.GetGameTableLogic(tableGid);
                        if (tableLogic != null)
                        {
                            Singleton<WindowsManager>.Instance.ShowWindow(Singleton<WindowViewFactory>.Instance.CreateCloseTableWindow(tableGid), tableGid);
                        }
                        return;
                    }
                }

                if (openQuitWindow)
                {
                    MessageWindowView messageWindow = Singleton<WindowViewFactory>.Instance.CreateMessageWindow(LocalizationManager.GetText("IDS_MOBILE_QUIT_APPLICATION_WINDOW_TITLE"), LocalizationManager.GetText("IDS_MOBILE_QUIT_APPLICATION_WINDOW_CONFIRM"));
                    messageWindow.AddButton(LocalizationManager.GetText("IDS_YES"), MessageWindowView.ButtonColor.BLUE, Application.Quit);
                    messageWindow.AddButton(LocalizationManager.GetText("IDS_NO"), MessageWindowView.ButtonColor.BLUE, null);
                    Singleton<WindowsManager>.Instance.ShowWindow(messageWindow);
                }
                else
                {
                    GoBack();
                }
                
            }
        }
    }

    #region ViewManagement

    private void SetViewType(ViewType viewType)
    {
        // beforeTransition is true when the mode is unchanged; the downward container still closes
        // on every call.
        bool beforeTransition = _viewType == viewType;
        _viewType = viewType;
        SetDownwardScrollSnapState(false);

        if (!beforeTransition)
        {
            // set background
            if (_viewType == ViewType.DASHBOARD)
            {
                Singleton<GUIController>.Instance.ShowMainMenu();
                _background.sprite = _dashboardBackgroundSprite;
            }
            else if (_viewType == ViewType.TABLES)
            {
                Singleton<GUIController>.Instance.ShowTablesView();
                _background.sprite = _tablesBackgroundSprite;
            }

            // hide & show canvases
            if (_viewType == ViewType.DASHBOARD)
            {
                SetCanvasState(_tablesCanvas, false).OnComplete(() =>
                {
                    SetCanvasState(_dashboardCanvas, true);
                    SetDashboardScrollSnapState(true);
                });
            }
            else
            {
                SetDashboardScrollSnapState(false);
                SetCanvasState(_dashboardCanvas, false).OnComplete(() => SetCanvasState(_tablesCanvas, true));
            }

            // A higher sorting order draws on top: the scroll canvas sits just under the dashboard
            // canvas in dashboard mode and above it in tables mode.
            _dashboardScrollCanvas.sortingOrder = _dashboardCanvas.sortingOrder + (viewType == ViewType.DASHBOARD ? -1 : 1);
            _dashboardScrollSnap.HorizontalSwipeEnabled = viewType == ViewType.DASHBOARD;

            if (OnViewChanged != null)
            {
                OnViewChanged(viewType);
            }
        }
    }

    /// <summary>
    /// Returns the fade so callers can chain OnComplete. The canvas needs a CanvasGroup. Raycast
    /// blocking and the active state change only when the fade ends, so a canvas fading out still
    /// takes input for 0.25 s.
    /// </summary>
    private Tween SetCanvasState(Canvas canvas, bool active)
    {
        CanvasGroup canvasGroup = canvas.GetComponent<CanvasGroup>();

        // Activates the object before a fade-in so the fade is visible.
        if ((active) && (!canvas.gameObject.activeSelf))
        {
            canvas.gameObject.SetActive(true);
        }

        // Kills any running fade on this group so an earlier opposite fade cannot finish later and
        // flip the final state.
        canvasGroup.DOKill();

        Sequence tween = DOTween.Sequence();
        tween.Append(canvasGroup.DOFade(active ? 1 : 0, CANVAS_FADE_DURATION).OnComplete(() =>
        {
            canvasGroup.blocksRaycasts = active;
            canvas.gameObject.SetActive(active);
        }));

        return tween;
    }

    private void SetDashboardScrollSnapState(bool active)
    {
        _dashboardScrollSnapActive = active;
        _dashboardScrollSnap.enabled = active;
        // UseFade and CanBackFromRootView follow the current mode, so _viewType must be set before
        // this runs, as SetViewType does.
        _dashboardScrollSnap.UseFade = _viewType == ViewType.TABLES;
        _dashboardScrollSnap.CanBackFromRootView = _viewType == ViewType.TABLES;
        SetCanvasState(_dashboardScrollCanvas, active);

        if (OnDashboardScrollSnapActive != null)
        {
            OnDashboardScrollSnapActive(active);
        }
    }

    private void SetDownwardScrollSnapState(bool active)
    {
        _downwardScrollSnapActive = active;
        _downwardScrollSnap.enabled = active;
        SetCanvasState(_downwardScrollCanvas, active);

        if (OnDownwardScrollSnapActive != null)
        {
            OnDownwardScrollSnapActive(active);
        }
    }

    /// <summary>
    /// In dashboard mode the event leaves the dashboard container open.
    /// </summary>
    private void OnDashboardScrollSnapBack()
    {
        // back to tables
        if (_viewType == ViewType.TABLES)
        {
            SetDashboardScrollSnapState(false);
        }
    }

    private void OnDownwardScrollSnapBack()
    {
        // back to dashboard
        if (_viewType == ViewType.DASHBOARD)
        {
            // Re-enables the dashboard ScrollSnap that ShowDownwardView disabled beneath the
            // downward container in dashboard mode.
            _dashboardScrollSnap.enabled = true;
        }

        SetDownwardScrollSnapState(false);
    }

    private void ShowDownwardView(SwipeableView view)
    {
        // In dashboard mode, the dashboard container stays logically open with its component
        // disabled underneath. In tables mode it is fully closed. The downward view always opens
        // with true as its second GoToView argument.
        bool useTransition = !_dashboardScrollSnapActive;
        if (_viewType == ViewType.DASHBOARD)
        {
            _dashboardScrollSnap.enabled = false;
        }
        else
        {
            SetDashboardScrollSnapState(false);
        }

        SetDownwardScrollSnapState(true);
        _downwardScrollSnap.GoToView(view, true, useTransition, false);
    }

    #endregion

    private void UpdateNews(int newsCount)
    {
        // With no news, NewsView is hidden, and if it is the current dashboard view, the Play view
        // replaces it.
        _configurator.NewsView.CanShow = newsCount > 0;

        if (newsCount <= 0)
        {
            if (CurrentViewType == ViewType.DASHBOARD)
            {
                if (_dashboardScrollSnap.GetCurrentView() == Configurator.NewsView)
                {
                    ShowPlayView();
                }
            }
        }
    }
}

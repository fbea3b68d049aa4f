/*
 * Hosts the four career pages (profile, collections, VIP program, buddies) in a vertical
 * ScrollSnap, with one toggle per page. Awake clones the page prefabs, chains them in that order
 * as previous/next views and wires each toggle to store its index in Model.SelectedPage and scroll
 * there with animation. Bind listens to Model.OnPageSelect and applies the stored page without
 * animation. The buddies page's PlayersPanel gets a fresh PlayersPanelModel whenever its list
 * changes: OpenPlayersPanel can point it at table players, and OnDisable puts the buddies list
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CareerView : View<CareerModel, EmptyController<CareerModel>>
{
    [SerializeField] private Toggle _profileButton;
    [SerializeField] private Toggle _collectionsButton;
    [SerializeField] private Toggle _vipProgramButton;
    [SerializeField] private Toggle _buddiesButton;
    [SerializeField] private LocalizableText _buddiesButtonText;
    [SerializeField] private ScrollSnap _scrollSnap;
    [SerializeField] private SwipeableView _profilePage;
    [SerializeField] private SwipeableView _collectionsPage;
    [SerializeField] private SwipeableView _vipProgramPage;
    [SerializeField] private SwipeableView _buddiesPage;

    [SerializeField] private Color _selected;
    [SerializeField] private Color _deselected;

    /// <summary>
    /// Replaces the local player's own ID with 0, the same value SetPlayersPanelModel uses by
    /// default, then relabels the tab and jumps to page 3 without animation.
    /// </summary>
    public void OpenPlayersPanel(ObservableList<Buddy> BuddiesList, PlayersPanelType panelType, int playerID)
    {
        if (playerID == Singleton<PlayerManager>.Instance.OurPlayerID.Value)
            playerID = 0;
       
        SetPlayersPanelModel(BuddiesList, panelType, playerID);
        _buddiesButtonText.IDS = panelType == PlayersPanelType.TABLE_PLAYERS_PANEL ? "IDS_MOBILE_PLAYERS" : "IDS_MOBILE_BUDDIES";
        
        // Setting a toggle's isOn raises onValueChanged when the value changes, so the listener
        // for that toggle from Awake can also run here before SelectionChanged's own SelectPage
        // call.
        SelectionChanged(3, false);
    }

    protected override void Awake()
    {
        base.Awake();

        // Pages move only vertically, there is no back navigation from the first view, and
        // transitions fade.
        _scrollSnap.PrimaryDirection = ScrollDirection.VERTICAL;
        _scrollSnap.HorizontalSwipeEnabled = false;
        _scrollSnap.CanBackFromRootView = false;
        _scrollSnap.UseFade = true;

        // Each field is overwritten with its clone, so from here on the fields refer to scene
        // instances, not to the serialized prefabs.
        _profilePage = Instantiate(_profilePage);
        _collectionsPage = Instantiate(_collectionsPage);
        _vipProgramPage = Instantiate(_vipProgramPage);
        _buddiesPage = Instantiate(_buddiesPage);

        // Must come after the clone, because SetPlayersPanelModel reads the PlayersPanel from
        // _buddiesPage.
        SetPlayersPanelModel(Singleton<BuddiesManager>.Instance.BuddiesList, PlayersPanelType.BUDDIES_PANEL);
        // Arguments are the view, its previous view and its next view, which form the chain
        // profile, collections, VIP program, buddies.
        _scrollSnap.AddView(_profilePage, null, _collectionsPage, null);
        _scrollSnap.AddView(_collectionsPage, _profilePage, _vipProgramPage, null);
        _scrollSnap.AddView(_vipProgramPage, _collectionsPage, _buddiesPage, null);
        _scrollSnap.AddView(_buddiesPage, _vipProgramPage, null, null);
        _scrollSnap.GoToViewImmediately(_profilePage);


        _profileButton.onValueChanged.AddListener((bool value) =>
        {
            // Toggling one page on switches another off; the off events are ignored so only the
            // newly selected page acts.
            if (!value) return;
            Model.SelectedPage = 0;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
        });

        _collectionsButton.onValueChanged.AddListener((bool value) =>
        {
            if (!value) return;
            Model.SelectedPage = 1;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
        });

        _vipProgramButton.onValueChanged.AddListener((bool value) =>
        {
            if (!value) return;
            Model.SelectedPage = 2;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
        });

        _buddiesButton.onValueChanged.AddListener((bool value) =>
        {
            if (!value) return;
            Model.SelectedPage = 3;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
        });

        _scrollSnap.Initialize();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The buddies label and list are restored only when the app is not closing.
        if(!AppLifeCycle.IsAppClosed) 
        {
            _buddiesButtonText.IDS = "IDS_MOBILE_BUDDIES";
            SetPlayersPanelModel(Singleton<BuddiesManager>.Instance.BuddiesList, PlayersPanelType.BUDDIES_PANEL);
        }
    }

    protected override void Bind()
    {
        Model.OnPageSelect += SelectionChanged;
        // Shows the stored page immediately on bind, without animation.
        SelectionChanged(Model.SelectedPage, false);
    }

    protected override void Unbind()
    {
        Model.OnPageSelect -= SelectionChanged;
    }

    private void SetPlayersPanelModel(ObservableList<Buddy> playersList, PlayersPanelType panelType, int selectedPlayerID = 0)
    {
        PlayersPanelModel playersPanelModel = new PlayersPanelModel();
        playersPanelModel.PanelType = panelType;
        playersPanelModel.BuddiesList = playersList;
        playersPanelModel.SelectedPlayerID = selectedPlayerID;
        _buddiesPage.GetComponent<PlayersPanel>().Model = playersPanelModel;
    }

    /// <summary>
    /// Indices 0 to 3 select a page; any other value turns every toggle off, colors all of them as
    /// deselected and leaves the current view in place.
    /// </summary>
    private void SelectionChanged(int select, bool animate)
    {
        _profileButton.isOn = select == 0;
        _collectionsButton.isOn = select == 1;
        _vipProgramButton.isOn = select == 2;
        _buddiesButton.isOn = select == 3;

        SelectPage(select, animate);
        UpdateButtons(select);
    }

    private void SelectPage(int select, bool animate)
    {
        switch(select)
        {
            case 0:
                // Only the last flag depends on animate and receives its inverse; the other two
                // are always false.
                _scrollSnap.GoToView(_profilePage, false, false, !animate); break;
            case 1:
                _scrollSnap.GoToView(_collectionsPage, false, false, !animate); break;
            case 2:
                _scrollSnap.GoToView(_vipProgramPage, false, false, !animate); break;
            case 3:
                _scrollSnap.GoToView(_buddiesPage, false, false, !animate); break;
            default:
                break;
        }
    }

    private void UpdateButtons(int select)
    {
        UpdateColors(_profileButton, select == 0);
        UpdateColors(_collectionsButton, select == 1);
        UpdateColors(_vipProgramButton, select == 2);
        UpdateColors(_buddiesButton, select == 3);
    }

    private void UpdateColors(Toggle toggle, bool selected)
    {
        // GetComponentInChildren checks the toggle's own object before its children, so an Image
        // on the toggle itself is tinted ahead of any child Image.
        Text text = toggle.gameObject.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.color = selected ? _selected : _deselected;
        }

        Image image = toggle.gameObject.GetComponentInChildren<Image>();
        if(image != null)
        {
            image.color = selected ? _selected : _deselected;
        }
    }
}

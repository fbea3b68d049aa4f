/*
 * Runs the settings screen: four tab toggles and four pages stacked in a vertical ScrollSnap, kept
 * in step with the settings model's selected page. Awake clones the pages and chains them. It also
 * wires each toggle so that switching it on stores its page index, recolours the tabs and scrolls
 * there with animation. Model OnPageSelect events and re-enabling the view both go through
 * SelectionChanged, which sets the toggles, scrolls and recolours. The game tab is disabled unless
 * the tables view is current. The game page's content is rebuilt from the current table's settings
 * each time that page is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : View<SettingsModel, SettingsController>
{
   [SerializeField] Toggle _mainSettingsButton = null;
   [SerializeField] Toggle _notificationsSettingsButton = null;
   [SerializeField] Toggle _socialSettingsButton = null;
   [SerializeField] Toggle _gameSettingsButton = null;
   [SerializeField] ScrollSnap _scrollSnap = null;
   [SerializeField] SwipeableView _mainSettingsPage = null;
   [SerializeField] SwipeableView _notificationsSettingsPage = null;
   [SerializeField] SwipeableView _socialSettingsPage = null;
   [SerializeField] SwipeableView _gameSettingsPage = null;

   [SerializeField] Color _selected;
   [SerializeField] Color _deselected;
   [SerializeField] Color _disabled;

   [SerializeField] Text _buildInfo;

   protected override void Awake()
   {
      base.Awake();

      _scrollSnap.PrimaryDirection = ScrollDirection.VERTICAL;
      _scrollSnap.HorizontalSwipeEnabled = false;
      _scrollSnap.CanBackFromRootView = false;
      _scrollSnap.UseFade = true;

      // Replaces the serialized references with fresh copies, so ScrollSnap and the later GoToView
      // calls work on the same instances.
      _mainSettingsPage = Instantiate(_mainSettingsPage);
      _notificationsSettingsPage = Instantiate(_notificationsSettingsPage);
      _socialSettingsPage = Instantiate(_socialSettingsPage);
      _gameSettingsPage = Instantiate(_gameSettingsPage);

      // Links each page to its neighbours, giving the order main, notifications, social, game; the
      // main page is then shown without animation.
      _scrollSnap.AddView(_mainSettingsPage, null, _notificationsSettingsPage, null);
      _scrollSnap.AddView(_notificationsSettingsPage, _mainSettingsPage, _socialSettingsPage, null);
      _scrollSnap.AddView(_socialSettingsPage, _notificationsSettingsPage, _gameSettingsPage, null);
      _scrollSnap.AddView(_gameSettingsPage, _socialSettingsPage, null, null);
      _scrollSnap.GoToViewImmediately(_mainSettingsPage);

      _mainSettingsButton.onValueChanged.AddListener(value => 
         {
            // Off events are ignored, so only the toggle being switched on acts. SelectedPage is
            // set directly, so OnPageSelect does not fire for tab clicks.
            if (!value) return;
            Model.SelectedPage = 0;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
         });

      _notificationsSettingsButton.onValueChanged.AddListener(value => 
         {
            if (!value) return;
            Model.SelectedPage = 1;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
         });

      _socialSettingsButton.onValueChanged.AddListener(value => 
         {
            if (!value) return;
            Model.SelectedPage = 2;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
         });

      _gameSettingsButton.onValueChanged.AddListener(value => 
         {
            if (!value) return;
            Model.SelectedPage = 3;
            UpdateButtons(Model.SelectedPage);
            SelectPage(Model.SelectedPage, true);
         });
      _scrollSnap.Initialize();
      // Build line listing the player ID, app version, device type, device model and operating
      // system, separated by bars.
      _buildInfo.text = "ID: " + Singleton<MobileAppParams>.Instance.GetSessionParams().PlayerID + " | " + Application.version + " | " + SystemInfo.deviceType + " | " + SystemInfo.deviceModel + " | " + SystemInfo.operatingSystem;
   }

   protected override void Bind()
   {
      Model.OnPageSelect += SelectionChanged;
      // Syncs the toggles and the page to the stored selection at once, without animation.
      SelectionChanged(Model.SelectedPage, false);
   }

   protected override void Unbind()
   {
      Model.OnPageSelect -= SelectionChanged;
   }

   protected override void OnEnable()
   {
      // OnEnable can run before a model is assigned; once one exists, the view re-syncs to the
      // stored page without animation.
      if (Model != null)
      {
         SelectionChanged(Model.SelectedPage, false);
      }
   }

   void SelectionChanged(int select, bool animate)
   {
      _mainSettingsButton.isOn = select == 0;
      _notificationsSettingsButton.isOn = select == 1;
      _socialSettingsButton.isOn = select == 2;
      _gameSettingsButton.isOn = select == 3;
      SelectPage(select, animate);
      UpdateButtons(select);
   }

   void SelectPage(int select, bool animate)
   {
      // Indices outside 0 to 3 change nothing.
      switch (select)
      {
         case 0:
         {
            _scrollSnap.GoToView(_mainSettingsPage, false, false, !animate);
            break;
         }
         case 1:
         {
            _scrollSnap.GoToView(_notificationsSettingsPage, false, false, !animate);
            break;
         }
         case 2:
         {
            _scrollSnap.GoToView(_socialSettingsPage, false, false, !animate);
            break;
         }
         case 3:
         {
            // The game page gets a fresh model each time, built from CurrentTableGID and that
            // table's record; GetTable creates the record if needed, so Data is set.
            SettingsViewGamePageModel model = new SettingsViewGamePageModel();
            model.TableGID = Model.CurrentTableGID;
            model.Data = Model.GetTable(Model.CurrentTableGID);
            SettingsViewGamePage page = _gameSettingsPage.GetComponent<SettingsViewGamePage>();
            page.Model = null;
            page.Model = model;

            _scrollSnap.GoToView(_gameSettingsPage, false, false, !animate);
            break;
         }
      }
   }

   void UpdateButtons(int select)
   {
      UpdateColors(_mainSettingsButton, select == 0, false);
      UpdateColors(_notificationsSettingsButton, select == 1, false);
      UpdateColors(_socialSettingsButton, select == 2, false);
      // The game tab is disabled whenever the current view is not the tables view, even when it is
      // the selected tab.
      UpdateColors(_gameSettingsButton, select == 3, Singleton<ViewsManager>.Instance.CurrentViewType != ViewsManager.ViewType.TABLES);
   }

   void UpdateColors(Toggle toggle, bool selected, bool disabled)
   {
      // Disabled takes precedence over selected, and selected over deselected.
      Color color = disabled ? _disabled : (selected ? _selected : _deselected);

      // Only the first Text and the first Image found under the toggle are recoloured, and
      // GetComponentInChildren also checks the toggle's own object.
      Text text = toggle.gameObject.GetComponentInChildren<Text>();
      if (text != null)
      {
         text.color = color;
      }

      Image icon = toggle.gameObject.GetComponentInChildren<Image>();
      if (icon != null)
      {
         icon.color = color;
      }

      toggle.interactable = !disabled;
   }
}

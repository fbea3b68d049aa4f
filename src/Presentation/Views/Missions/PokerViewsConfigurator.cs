/*
 * Builds the swipeable dashboard. Each prefab view is instantiated, its field is overwritten with
 * the clone, and the clones are registered with a ScrollSnap along with their neighbour views,
 * then the snap is initialized. The dashboard snap holds a row of four root views (News, Play,
 * Tournaments, Career) and three sub-views tied to a root. The downward snap holds five views with
 * no neighbours. GetRootViews reads the same fields, so it returns scene instances only after
 * InitializeDashboardScrollSnap has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokerViewsConfigurator : MonoBehaviour
{
	#region Public fields

	public SwipeableView NewsView;
	public SwipeableView PlayView;
	public SwipeableView ChooseStakesSubView;
	public SwipeableView ChooseArenaSubView;
	public SwipeableView TournamentsView;
	public SwipeableView TournamentsListView;

	public SwipeableView CareerView;

	public SwipeableView ShopView;
	public SwipeableView ArenaGrindCollectionView;
	public SwipeableView CashGrindCollectionView;
	public SwipeableView MissionView;
	public SwipeableView SettingsView;

	#endregion

	public void InitializeTablesScrollSnap(ScrollSnap snap)
	{
		snap.Initialize();
	}

	public void InitializeDashboardScrollSnap(ScrollSnap snap)
	{
		// The field now holds the clone rather than the prefab, so calling this method a second
		// time would clone the clones.
		NewsView = Instantiate<SwipeableView>(NewsView);
		PlayView = Instantiate<SwipeableView>(PlayView);
		TournamentsView = Instantiate<SwipeableView>(TournamentsView);

		CareerView = Instantiate<SwipeableView>(CareerView);
		// The career model is attached only if the clone carries a CareerView component.
		CareerView component = CareerView.GetComponent<CareerView>();
		if (component != null)
			component.Model = Singleton<DashboardModelsContainer>.Instance.CareerModel;

		ChooseStakesSubView = Instantiate<SwipeableView>(ChooseStakesSubView);
		ChooseArenaSubView = Instantiate<SwipeableView>(ChooseArenaSubView);
		TournamentsListView = Instantiate<SwipeableView>(TournamentsListView);

		// Each root names the views beside it, which gives the chain News–Play–Tournaments–Career
		// with nothing past either end.
		snap.AddView(NewsView, null, PlayView, null);
		snap.AddView(PlayView, NewsView, TournamentsView, null);
		snap.AddView(TournamentsView, PlayView, CareerView, null);
		snap.AddView(CareerView, TournamentsView, null, null);

		// Each sub-view takes the neighbours of the root it names last, such as Play for the two
		// choose sub-views, so swiping from a sub-view lands where swiping from its root would.
		snap.AddView(ChooseStakesSubView, NewsView, TournamentsView, PlayView);
		snap.AddView(ChooseArenaSubView, NewsView, TournamentsView, PlayView);
		snap.AddView(TournamentsListView, PlayView, CareerView, TournamentsView);

		snap.Initialize();
		// The dashboard opens on Play, and the jump is immediate.
		snap.GoToViewImmediately(PlayView);
	}

	public void InitializeDownwardScrollSnap(ScrollSnap snap)
	{
		ShopView = Instantiate<SwipeableView>(ShopView);
		ArenaGrindCollectionView = Instantiate<SwipeableView>(ArenaGrindCollectionView);
		CashGrindCollectionView = Instantiate<SwipeableView>(CashGrindCollectionView);
		MissionView = Instantiate<SwipeableView>(MissionView);
		SettingsView = Instantiate<SwipeableView>(SettingsView);

		SettingsView component = SettingsView.GetComponent<SettingsView>();
		if (component != null)
		{
			component.Model = Singleton<DashboardModelsContainer>.Instance.SettingsModel;
			// Table GID changes from TableManager are copied into the settings model. This handler
			// is added on each call and not removed here.
			Singleton<TableManager>.Instance.OnCurrentTableGIDChanged += (string value) =>
			{
				Singleton<DashboardModelsContainer>.Instance.SettingsModel.CurrentTableGID = value;
			};
		}

		snap.AddView(ShopView, null, null, null);
		snap.AddView(ArenaGrindCollectionView, null, null, null);
		snap.AddView(CashGrindCollectionView, null, null, null);
		snap.AddView(MissionView, null, null, null);
		snap.AddView(SettingsView, null, null, null);

		snap.Initialize();
	}

	public RootViewData[] GetRootViews()
	{
	    // The array order follows the swipe order of the root views, and each root is paired with
	    // its localization key.
	    return new RootViewData[]
		{
			new RootViewData() {RootView = NewsView, RootViewIDS = "IDS_MOBILE_NEWS"},
			new RootViewData() {RootView = PlayView, RootViewIDS = "IDS_MOBILE_PLAY"},
			new RootViewData() {RootView = TournamentsView, RootViewIDS = "IDS_MOBILE_TOURNAMENT"},
			new RootViewData() {RootView = CareerView, RootViewIDS = "IDS_MOBILE_CAREER"}
		};
	}

	public struct RootViewData
	{
	    public SwipeableView RootView;
	    public string RootViewIDS;
	}
}

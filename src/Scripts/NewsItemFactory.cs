/*
 * Singleton that builds CRM and first-time offer news views from prefabs, adds and removes items
 * on the NewsView, and counts them in NewsCount. Adding an item opens the news page only when the
 * dashboard is showing the play page and the player is not a new user. Removing the last item
 * returns the dashboard to the play page if the news page is showing.
 */
using UnityEngine;
public class NewsItemFactory : Singleton<NewsItemFactory>
{
	[SerializeField] private CrmView _crmView;
	[SerializeField] private FirstTimeOfferView _firstTimeOfferView;
	[HideInInspector] public ObservableField<int> NewsCount = new ObservableField<int>(0);
	public void AddView (INewsItemView itemView) 
	{
		NewsView.AddItem (itemView);
		NewsCount.Value++;
		ShowNewsView ();
	}
	public void RemoveView (INewsItemView itemView)
	{
		NewsView.RemoveItem (itemView);
		// Decrements without a floor, so the check uses <= 0 instead of == 0.
		NewsCount.Value--;
		if (NewsCount.Value <= 0)
		{
			HideNewsView ();
		}
	}

	public CrmView CreateCrmView (CrmModel model)
	{
		CrmView view = Instantiate(_crmView);
		view.Model = model;
		return view;
	}

	public FirstTimeOfferView CreateFirstTimeOfferView(FirstTimeOfferModel model)
	{
		FirstTimeOfferView view = Instantiate(_firstTimeOfferView);
		view.Model = model;
		return view;
	}

	/// <summary>
	/// Looks the NewsView component up again on every access.
	/// </summary>
	private NewsView NewsView
	{
		get { return ViewsManager.Instance.Configurator.NewsView.GetComponent<NewsView> (); }
	}

	private void ShowNewsView ()
	{
		Player player = PlayerManager.Instance.GetPlayer (PlayerManager.Instance.OurPlayerID.Value);
		// A missing player counts as not new.
		bool isNewUser = player != null && player.IsNewUser ();
		if (ViewsManager.Instance.CurrentViewType == ViewsManager.ViewType.DASHBOARD && ViewsManager.Instance.GetDashboardScrollSnap().GetCurrentView()  == ViewsManager.Instance.Configurator.PlayView && !isNewUser)
		{
			ViewsManager.Instance.ShowNewsView ();
		}
	}
	private void HideNewsView ()
	{
		if (ViewsManager.Instance.CurrentViewType == ViewsManager.ViewType.DASHBOARD && ViewsManager.Instance.GetDashboardScrollSnap().GetCurrentView() == ViewsManager.Instance.Configurator.NewsView)
		{
			ViewsManager.Instance.ShowPlayView ();
		}
	}
}

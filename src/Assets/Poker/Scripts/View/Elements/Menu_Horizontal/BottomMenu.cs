/*
 * Builds the dashboard's bottom menu and a special button slot. It creates one button per root
 * view from the views configurator, using a separate prefab for the last one. The highlighted
 * button is kept in step with the dashboard scroll snap in both directions: a click shows that
 * button's view, and a move of the scroll snap highlights the matching button. The news button is
 * shown only while the news count is above zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BottomMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject _buttonPrefab = null;
	[SerializeField]
	private GameObject _lastButtonPrefab = null;
	[SerializeField]
	private Transform _menuContent = null;
	[SerializeField]
	private GameObject _specialButtonPrefab = null;
	[SerializeField]
	private RectTransform _specialButtonPanel = null;

	private BottomMenuButton _activeButton;
	private List<BottomMenuButton> _buttons = new List<BottomMenuButton>();

	private void Start()
	{
		var rootViews = Singleton<ViewsManager>.Instance.Configurator.GetRootViews();
		// The loop stops one short so the final root view uses _lastButtonPrefab. With five root
		// views, indices 0 to 3 use _buttonPrefab and index 4 uses the last prefab, so at least
		// one root view is required.
		for (int i = 0; i < rootViews.Length - 1; i++)
		{
			CreateMenuButton(_buttonPrefab, rootViews[i]);
		}
		CreateMenuButton(_lastButtonPrefab, rootViews[rootViews.Length - 1]);
		Singleton<ViewsManager>.Instance.GetDashboardScrollSnap().OnMoveToNextView += OnChangeMenuActiveButton;
		// Highlights the button for whatever view the scroll snap starts on.
		OnChangeMenuActiveButton();
		Singleton<NewsItemFactory>.Instance.NewsCount.AddListener(ActiveNewsButton, true);
		CreateSpecialButton();
	}

	private void CreateSpecialButton()
	{
		GameObject specialButtonInstance = Instantiate(_specialButtonPrefab);
		Utilities.ResetTransform(specialButtonInstance.transform);
		// Passing false keeps the local position, rotation and scale instead of adjusting them to
		// preserve the world position.
		specialButtonInstance.transform.SetParent(_specialButtonPanel, false);
		SpecialButton specialButton = specialButtonInstance.GetComponent<SpecialButton>();
	}

	private void CreateMenuButton(GameObject prefab, PokerViewsConfigurator.RootViewData rootView)
	{
		GameObject buttonObject = Instantiate(prefab);
		Utilities.ResetTransform(buttonObject.transform);
		buttonObject.transform.SetParent(_menuContent, false);
		BottomMenuButton menuButton = buttonObject.GetComponent<BottomMenuButton>();
		menuButton.TargetView = rootView.RootView;
		menuButton.UpdateIDS(rootView.RootViewIDS);
		menuButton.SetNormal();
		// The lambda captures this menuButton, so each listener reports its own button. Because
		// these anonymous listeners cannot be removed by reference, OnDestroy clears them with
		// RemoveAllListeners.
		menuButton.GetComponent<Button>().onClick.AddListener(() => { MenuButtonClick(menuButton); });
		_buttons.Add(menuButton);
	}

	private void OnDestroy()
	{

		if (Singleton<NewsItemFactory>.Instance != null)
		{
			Singleton<NewsItemFactory>.Instance.NewsCount.RemoveAllListeners(this);
		}
		foreach (BottomMenuButton button in _buttons)
		{
			button.GetComponent<Button>().onClick.RemoveAllListeners();
		}
		if (Singleton<ViewsManager>.Instance != null)
		{
			Singleton<ViewsManager>.Instance.GetDashboardScrollSnap().OnMoveToNextView -= OnChangeMenuActiveButton;
		}
	}

	private void OpenShop()
	{
		Singleton<ViewsManager>.Instance.ShowShopView("bottom_menu", ShopModel.ShopCategory.SPECIAL_OFFER);
	}

	/// <summary>
	/// A click on the already active button does nothing. Otherwise the previous button returns to
	/// normal, the new one is marked clicked, and its view is shown. If showing the view moves the
	/// scroll snap and raises OnMoveToNextView, the re-entrant call finds the same button and stops
	/// at the first check.
	/// </summary>
	private void MenuButtonClick(BottomMenuButton button)
	{
		if (_activeButton != button)
		{
			if (_activeButton != null)
			{
				_activeButton.SetNormal();
			}
			_activeButton = button;
			_activeButton.SetClicked();
			Singleton<ViewsManager>.Instance.ShowDashboardView(_activeButton.TargetView);
		}
	}

	private void OnChangeMenuActiveButton()
	{
		SwipeableView view = Singleton<ViewsManager>.Instance.GetDashboardScrollSnap().GetRootCurrentView();
		// If the current view has no matching button, the highlight is left unchanged.
		BottomMenuButton button = _buttons.Find(x => x.TargetView == view);
		if (button != null)
		{
			MenuButtonClick(button);
		}
	}

	private void ActiveNewsButton(int newsCount)
	{
		// Finds the button whose target is the configurator's news view and shows it only when
		// newsCount > 0.
		BottomMenuButton button = _buttons.Find(x => x.TargetView == Singleton<ViewsManager>.Instance.Configurator.NewsView);

		if (button != null)
		{
			button.gameObject.SetActive(newsCount > 0);
		}
	}
}

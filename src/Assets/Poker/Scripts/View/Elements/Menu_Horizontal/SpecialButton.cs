/*
 * Drives one dashboard slot that shows the first active entry from a fixed, ordered list of
 * special actions. Offer, bonus, login and shop events switch entries' IsActive flags and then
 * call UpdateButton. UpdateButton picks the first active entry in list order, so earlier entries
 * take precedence, with the always-active shop entry last. A click runs the chosen entry's Action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialButton : MonoBehaviour
{
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private LocalizableText _label;
	[SerializeField]
	private Sprite _connectIcon;
	[SerializeField]
	private Sprite _firstTimeOfferIcon;
	[SerializeField]
	private Sprite _progressiveBonusIcon;
	[SerializeField]
	private Sprite _firstTimeSubOfferIcon;
	[SerializeField]
	private Sprite _grinderCaseIcon;
	[SerializeField]
	private Sprite _shopIcon;
	[SerializeField]
	private Button _button;

	private SpecialButtonData _activeButton;
	private List<SpecialButtonData> _buttons = new List<SpecialButtonData>();

	private void Start()
	{
		Initialize();
		// This must follow Initialize, since Find would otherwise return null. The connect entry
		// is active only after a guest login.
		_buttons.Find(x => x.ActionType == SpecialButtonActions.CONNECT_PROFILE).IsActive = Singleton<LocalClientSettingsService>.Instance.LastLoginType == LoginType.Guest;
		Singleton<SpecialOfferManager>.Instance.OnFirstTimeOfferReady += FirstTimeOfferReady;
		Singleton<SpecialOfferManager>.Instance.OnFirstTimeSubOfferReady += FirstTimeSubOfferReady;
		Singleton<SpecialOfferManager>.Instance.OnFirstTimeSubOfferFinished += FirstTimeSubOfferFinished;
		Singleton<ShopService>.Instance.OnShopReady += UpdateButton;
		Singleton<DashboardModelsContainer>.Instance.ProgressiveBonusModel.BonusReady.AddListener(ProgressiveBonusStatusChanged, true);
		// The current BonusReady value is applied directly, as well as through the listener, so
		// the bonus flag is set before the first UpdateButton.
		ProgressiveBonusStatusChanged(Singleton<DashboardModelsContainer>.Instance.ProgressiveBonusModel.BonusReady.Value);
		UpdateButton();
		_button.onClick.AddListener(OnClickButton);
	}

	private void OnDestroy()
	{
		if (Singleton<SpecialOfferManager>.Instance != null)
		{
			Singleton<SpecialOfferManager>.Instance.OnFirstTimeOfferReady -= FirstTimeOfferReady;
			Singleton<SpecialOfferManager>.Instance.OnFirstTimeSubOfferReady -= FirstTimeSubOfferReady;
			Singleton<SpecialOfferManager>.Instance.OnFirstTimeSubOfferFinished -= FirstTimeSubOfferFinished;
		}
		if (Singleton<DashboardModelsContainer>.Instance != null)
		{
			Singleton<DashboardModelsContainer>.Instance.ProgressiveBonusModel.BonusReady.RemoveListener(ProgressiveBonusStatusChanged);
		}
		if (Singleton<ShopService>.Instance != null)
		{
			Singleton<ShopService>.Instance.OnShopReady -= UpdateButton;
		}
		_button.onClick.RemoveListener(OnClickButton);
	}

	/// <summary>
	/// The order of the Add calls is the priority order used by UpdateButton. The sub-offer entry
	/// reuses OnFirstTimeOfferClick as its action.
	/// </summary>
	private void Initialize()
	{
		//NOTE: Connect profile
		_buttons.Add(new SpecialButtonData()
			{ ActionType = SpecialButtonActions.CONNECT_PROFILE, IconImage = _connectIcon, IDS = "IDS_MOBILE_SPECIAL_BUTTON_CONNECT", IsActive = false, Action = OnConnectClick, ShopNecessary = false });

		//NOTE: Progressive bonus
		_buttons.Add(new SpecialButtonData()
			{ ActionType = SpecialButtonActions.PROGRESSIVE_BONUS, IconImage = _progressiveBonusIcon, IDS = "IDS_MOBILE_SPECIAL_BUTTON_PROGRESSIVE_BONUS", IsActive = false, Action = OnProgressiveBonusClick, ShopNecessary = true });
		
		//NOTE: First time offer
		_buttons.Add(new SpecialButtonData()
			{ ActionType = SpecialButtonActions.FIRST_TIME_OFFER, IconImage = _firstTimeOfferIcon, IDS = "IDS_MOBILE_SPECIAL_BUTTON_FTO", IsActive = false, Action = OnFirstTimeOfferClick, ShopNecessary = true });
		
		//NOTE: First time sub offer
		_buttons.Add(new SpecialButtonData()
			{ ActionType = SpecialButtonActions.FIRST_TIME_SUB_OFFER, IconImage = _firstTimeSubOfferIcon, IDS = "IDS_MOBILE_SPECIAL_BUTTON_SUBFTO", IsActive = false, Action = OnFirstTimeOfferClick, ShopNecessary = true });

		//NOTE: Shop
		_buttons.Add(new SpecialButtonData()
			{ ActionType = SpecialButtonActions.SHOP, IconImage = _shopIcon, IDS = "IDS_MOBILE_SPECIAL_BUTTON_SHOP", IsActive = true, Action = OnShopClick, ShopNecessary = true });
	}

	private void UpdateButton()
	{
		_activeButton = _buttons.Find(x => x.IsActive == true);
		// The whole object is hidden if no entry is active, or if the chosen entry needs the shop
		// and the shop is not ready. For example, when the progressive bonus is active but the
		// shop is not ready, the slot is hidden and the shop entry further down is not tried.
		gameObject.SetActive(_activeButton != null && (!_activeButton.ShopNecessary || _activeButton.ShopNecessary && Singleton<ShopService>.Instance.IsShopReadyToShow()));
		if (_activeButton != null)
		{
			_icon.sprite = _activeButton.IconImage;
			_label.IDS = _activeButton.IDS;
		}
	}

	private void OnClickButton()
	{
		if (_activeButton != null && _activeButton.Action != null)
		{
			_activeButton.Action();
		}
	}

	private void ProgressiveBonusStatusChanged(bool value)
	{
		// The progressive bonus entry simply mirrors BonusReady, and turning it off lets the next
		// active entry show.
		_buttons.Find(x => x.ActionType == SpecialButtonActions.PROGRESSIVE_BONUS).IsActive = value;
		UpdateButton();
	}

	private void FirstTimeOfferReady()
	{
		_buttons.Find(x => x.ActionType == SpecialButtonActions.FIRST_TIME_OFFER).IsActive = true;
		UpdateButton();
	}

	private void FirstTimeSubOfferReady()
	{
		// The sub offer takes over from the first time offer, so only one of them is active.
		_buttons.Find(x => x.ActionType == SpecialButtonActions.FIRST_TIME_OFFER).IsActive = false;
		_buttons.Find(x => x.ActionType == SpecialButtonActions.FIRST_TIME_SUB_OFFER).IsActive = true;
		UpdateButton();
	}

	private void FirstTimeSubOfferFinished()
	{
		// Clearing both offer flags lets selection fall through to the bonus entry or the shop.
		_buttons.Find(x => x.ActionType == SpecialButtonActions.FIRST_TIME_OFFER).IsActive = false;
		_buttons.Find(x => x.ActionType == SpecialButtonActions.FIRST_TIME_SUB_OFFER).IsActive = false;
		UpdateButton();
	}

	private void OnConnectClick()
	{
		Singleton<LoginManager>.Instance.LogOut();
	}

	private void OnProgressiveBonusClick()
	{
		// Both offer entries and the bonus entry open the shop's special offer category, while the
		// shop entry opens the game chips category.
		Singleton<ViewsManager>.Instance.ShowShopView("SpecialButton", ShopModel.ShopCategory.SPECIAL_OFFER);
	}

	private void OnFirstTimeOfferClick()
	{
		Singleton<ViewsManager>.Instance.ShowShopView("SpecialButton", ShopModel.ShopCategory.SPECIAL_OFFER);
	}

	private void OnShopClick()
	{
		Singleton<ViewsManager>.Instance.ShowShopView("SpecialButton", ShopModel.ShopCategory.GAMECHIPS);
	}

	private void OnGrinderCaseClick()
	{

	}
}

/// <summary>
/// One entry's data: its type, icon, label id, click action, whether it currently competes for the
/// slot, and whether showing it requires the shop to be ready.
/// </summary>
public class SpecialButtonData
{
	public SpecialButtonActions ActionType;
	public Sprite IconImage;
	public string IDS;
	public Action Action;
	public bool IsActive;
	public bool ShopNecessary;
}

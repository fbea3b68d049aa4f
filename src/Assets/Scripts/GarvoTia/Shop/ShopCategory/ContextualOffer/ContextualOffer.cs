/*
 * Shows one purchase suggestion sized to the player's money and buy-in, or a locked panel when no
 * suggestion applies. Awake builds the tiles for the configured category and subscribes to chip,
 * gold and shop-ready changes. Start, UpdateBuyIn and those callbacks all end in UpdateOffer,
 * which picks the shop item closest to a target amount and shows it in the chips, bundle or gold
 * tile. OnDestroy removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContextualOffer : MonoBehaviour
{
	protected virtual void Awake()
	{
		this._lockedStatePanel = UnityEngine.Object.Instantiate<GameObject>(this._lockedStatePanelPrefab);
		this._lockedStatePanel.transform.SetParent(base.transform, false);
		this._lockedStatePanel.transform.localScale = Vector3.one;
		this._lockedStatePanel.SetActive(true);
		this.CreateView();
		// Only the listener that matches _offerCategory acts on a change, so a chips offer ignores
		// gold changes and a gold offer ignores chip changes.
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(new ObservableField<long>.ChangedEventHandler(this.OnPlayerMoneyValueChange), true);
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.AddListener(new ObservableField<int>.ChangedEventHandler(this.OnPlayerGoldValueChange), true);
		Singleton<ShopService>.Instance.OnShopReady += new Action(this.OnShopReady);
	}

	protected virtual void OnDestroy()
	{
		// Each singleton is null-checked before unsubscribing, so teardown skips services that no
		// longer exist.
		if (Singleton<PlayerManager>.Instance != null)
		{
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(new ObservableField<long>.ChangedEventHandler(this.OnPlayerMoneyValueChange));
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.RemoveListener(new ObservableField<int>.ChangedEventHandler(this.OnPlayerGoldValueChange));
		}
		if (Singleton<ShopService>.Instance != null)
		{
			Singleton<ShopService>.Instance.OnShopReady -= new Action(this.OnShopReady);
		}
	}

	protected void Start()
	{
		this.UpdateOffer();
	}

	public void UpdateBuyIn(long buyIn)
	{
		this._buyIn = buyIn;
		this.UpdateOffer();
	}

	private void OnShopReady()
	{
		this.UpdateOffer();
	}

	private void OnPlayerMoneyValueChange(long money)
	{
		if (this._offerCategory == ShopModel.ShopCategory.GAMECHIPS)
		{
			this._bankroll = money;
			this.UpdateOffer();
		}
	}

	private void OnPlayerGoldValueChange(int gold)
	{
		if (this._offerCategory == ShopModel.ShopCategory.GOLD)
		{
			this._bankroll = (long)gold;
			this.UpdateOffer();
		}
	}

	/// <summary>
	/// Every tile and the locked panel are hidden first. Each exit then shows exactly one tile or
	/// the locked panel. The exception is a null or empty shop list, which leaves everything
	/// hidden.
	/// </summary>
	private void UpdateOffer()
	{
		this.DisableTiles();
		if (this._offerCategory == ShopModel.ShopCategory.GAMECHIPS || this._offerCategory == ShopModel.ShopCategory.GOLD)
		{
			if (Singleton<ShopService>.Instance.IsShopReadyToShow())
			{
				// _bankroll and _buyIn both start at -1, and at least one must be non-negative
				// before an offer is computed.
				if (this._bankroll >= 0L || this._buyIn >= 0L)
				{
					long minOffer = this.MinOfferAmount();
					List<IAPItemDetails> items = Singleton<ShopService>.Instance.GetItems((this._offerCategory != ShopModel.ShopCategory.GAMECHIPS) ? IAPItem.ItemType.GOLD : IAPItem.ItemType.GAME_CHIPS, -1);
					if (items != null && items.Count > 0)
					{
						// Picks the item whose Value is nearest minOffer. For a target of 2500
						// with items 1000, 3000 and 5000, the distances are 1500, 500 and 2500, so
						// 3000 wins. The ordering is stable, so a tie keeps the earlier item.
						IAPItemDetails iapitemDetails = (from x in items
						orderby Mathf.Abs((float)(x.Value - minOffer))
						select x).First<IAPItemDetails>();
						this._lockedStatePanel.SetActive(false);
						// Gold items look up their bundle under "gift_points" and chip items under
						// "gc". The bundle supplies the VIP points shown on every tile.
						VipBundle bundle = Singleton<ShopService>.Instance.GetBundle(iapitemDetails.Value, (iapitemDetails.Type != IAPItem.ItemType.GAME_CHIPS) ? "gift_points" : "gc");
						if (this._offerCategory == ShopModel.ShopCategory.GAMECHIPS)
						{
							// A chips bundle that carries prizes goes to the bundle tile, whose
							// gold figure is the sum of every gift_points prize value. Otherwise
							// the plain chips tile is used.
							if (bundle.prizes != null && bundle.prizes.Count > 0)
							{
								this._bundleTile.gameObject.SetActive(true);
								this._bundleTile.SetData(iapitemDetails.ID, iapitemDetails.BonusPercent, bundle.vip_points, iapitemDetails.Price, iapitemDetails.ValueWithoutBonus, iapitemDetails.ValueWithBonus, bundle.prizes.FindAll((VipPrize x) => x.type == "gift_points").Sum((VipPrize x) => x.value), false, false, 0);
							}
							else
							{
								this._gamechipsTile.gameObject.SetActive(true);
								this._gamechipsTile.SetData(iapitemDetails.ID, iapitemDetails.BonusPercent, bundle.vip_points, iapitemDetails.Price, iapitemDetails.ValueWithoutBonus, iapitemDetails.ValueWithBonus, false, false, 0);
							}
						}
						else
						{
							this._goldTile.gameObject.SetActive(true);
							this._goldTile.SetData(iapitemDetails.ID, iapitemDetails.BonusPercent, bundle.vip_points, iapitemDetails.Price, iapitemDetails.ValueWithoutBonus, iapitemDetails.ValueWithBonus, false, false, 0);
						}
						return;
					}
					return;
				}
			}
		}
		this._lockedStatePanel.SetActive(true);
	}

	/// <summary>
	/// Bankroll 1000 and buy-in 500 give max(2000, 2500) = 2500. With bankroll still at -1 and
	/// buy-in 300, the -2 loses to 1500.
	/// </summary>
	private long MinOfferAmount()
	{
		return Math.Max(this._bankroll * 2L, this._buyIn * 5L);
	}

	/// <summary>
	/// Only the configured category's tiles are created, so the others stay null and DisableTiles
	/// skips them. The view starts with the locked panel showing.
	/// </summary>
	private void CreateView()
	{
		if (this._offerCategory == ShopModel.ShopCategory.GAMECHIPS)
		{
			this._gamechipsTile = UnityEngine.Object.Instantiate<ShopTile>(this._gamechipsTilePrefab);
			this._gamechipsTile.transform.SetParent(base.transform, false);
			this._gamechipsTile.transform.localScale = Vector3.one;
			this._bundleTile = UnityEngine.Object.Instantiate<BundleShopTile>(this._bundleTilePrefab);
			this._bundleTile.transform.SetParent(base.transform, false);
			this._bundleTile.transform.localScale = Vector3.one;
		}
		else if (this._offerCategory == ShopModel.ShopCategory.GOLD)
		{
			this._goldTile = UnityEngine.Object.Instantiate<ShopTile>(this._goldTilePrefab);
			this._goldTile.transform.SetParent(base.transform, false);
			this._goldTile.transform.localScale = Vector3.one;
		}
		this.DisableTiles();
		this._lockedStatePanel.SetActive(true);
	}

	private void DisableTiles()
	{
		if (this._gamechipsTile != null)
		{
			this._gamechipsTile.gameObject.SetActive(false);
		}
		if (this._bundleTile != null)
		{
			this._bundleTile.gameObject.SetActive(false);
		}
		if (this._goldTile != null)
		{
			this._goldTile.gameObject.SetActive(false);
		}
		if (this._lockedStatePanel != null)
		{
			this._lockedStatePanel.SetActive(false);
		}
	}

	[SerializeField]
	private GameObject _lockedStatePanelPrefab;

	[SerializeField]
	private ShopTile _gamechipsTilePrefab;

	[SerializeField]
	private BundleShopTile _bundleTilePrefab;

	[SerializeField]
	private ShopTile _goldTilePrefab;

	[SerializeField]
	private ShopModel.ShopCategory _offerCategory;

	private GameObject _lockedStatePanel;

	private ShopTile _gamechipsTile;

	private BundleShopTile _bundleTile;

	private ShopTile _goldTile;

	/// <summary>
	/// Holds chips or gold, depending on _offerCategory. It stays -1 until a money callback for
	/// that category sets it.
	/// </summary>
	private long _bankroll = -1L;

	private long _buyIn = -1L;
}

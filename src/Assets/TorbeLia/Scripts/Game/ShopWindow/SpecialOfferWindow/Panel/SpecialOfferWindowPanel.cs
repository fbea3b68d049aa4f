/*
 * Owns one special-offer view and tracks the player's bankroll in the currency chosen by
 * _offerType. Gamechips or gold changes update _bankroll only for the matching type. UpdateBuyIn
 * records the table buy-in and may clone the view under this panel.
 */
using System;
using UnityEngine;

using DG.Tweening;

class SpecialOfferWindowPanel : MonoBehaviour
{
    [SerializeField]
    private SpecialOfferWindowView _specialOffer;
    [SerializeField]
    private MenuButtonType _offerType;

    private long _bankroll;

    private long _buyIn;

    public void Awake()
    {
        _specialOffer.Model = new ShopTileModel();

        // Both money fields are listened to, but each handler ignores changes for the currency
        // this panel does not offer.
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.AddListener(OnPlayerMoneyValueChange, true);
        Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.AddListener(OnPlayerGoldValueChange, true);
    }

    public void OnDestroy()
    {
        if (Singleton<PlayerManager>.Instance != null)
        {
            Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gamechips.RemoveListener(OnPlayerMoneyValueChange);
            Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.Gold.RemoveListener(OnPlayerGoldValueChange);
        }
    }

    public void UpdateBuyIn(long buyIn)
    {
        _buyIn = buyIn;

		// A clone is made only while the referenced view has no parent and its item has a real
		// type.
		if (_specialOffer.transform.parent == null && _specialOffer.Model.ItemData.Value.ItemType != MenuButtonType.NONE)
		{
			CreateView();
		}

		UpdateOffer();
    }

    private void OnPlayerMoneyValueChange(long money)
    {
        if (_offerType == MenuButtonType.GAMECHIPS)
        {
            _bankroll = money;
            UpdateOffer();
        }
    }

    private void OnPlayerGoldValueChange(int gold)
    {
        if (_offerType == MenuButtonType.GOLD)
        {
            _bankroll = gold;
            UpdateOffer();
        }
    }

    private void UpdateOffer()
    {
        
    }

    private long MinOfferAmount()
    {
        return Math.Max(_bankroll * 2, (_buyIn * 5));
    }

    private void CreateView()
    {
        // The serialized reference is replaced by the clone, so later calls work on the instance
        // placed under this panel.
        _specialOffer = Instantiate(_specialOffer);
        _specialOffer.transform.SetParent(transform, false);
        // Sibling index 1 places the offer second among this panel's children.
        _specialOffer.transform.SetSiblingIndex(1);
        
        _specialOffer.Model = new ShopTileModel();
    }
}

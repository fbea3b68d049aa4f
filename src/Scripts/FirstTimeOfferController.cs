/*
 * Opens the shop on its special-offer category, tagged "firstTimeOfferNews", when the item is
 * bought.
 */
using UnityEngine;

public class FirstTimeOfferController : Controller<FirstTimeOfferModel>
{
	public void BuyItem()
	{
		ViewsManager.Instance.ShowShopView("firstTimeOfferNews", ShopModel.ShopCategory.SPECIAL_OFFER);
	}
}

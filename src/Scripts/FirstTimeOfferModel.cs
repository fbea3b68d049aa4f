/*
 * Bundles the offer data, shop item details and VIP bundle that FirstTimeOfferView displays.
 */
using UnityEngine;
public class FirstTimeOfferModel : Model
{
	public FirstTimeOfferData FirstTimeOfferData;
	public IAPItemDetails ShopItemDetails;
	public VipBundle VipBundle;
}

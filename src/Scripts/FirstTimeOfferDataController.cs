/*
 * Collects three readiness flags that may be set in any order and raises callbacks.
 * OnCompletedFTOData fires when Crm and FirstTimeOffer are both true, and OnCompletedShopData
 * fires when all three flags are true.
 */
using System;

public class FirstTimeOfferDataController
{
	public Action OnCompletedFTOData;

	public Action OnCompletedShopData;

	public bool Crm
	{
		set
		{
			this._crm = value;
			this.CheckFTOComplete();
		}
	}

	public bool FirstTimeOffer
	{
		set
		{
			this._firstTimeOffer = value;
			this.CheckFTOComplete();
		}
	}

	public bool ShopItemDetails
	{
		set
		{
			this._shopItemDetails = value;
			this.CheckShopComplete();
		}
	}

	private void CheckFTOComplete()
	{
		if (this._crm && this._firstTimeOffer && this.OnCompletedFTOData != null)
		{
			this.OnCompletedFTOData();
		}
	}

	/// <summary>
	/// This check runs only from the ShopItemDetails setter, so the shop callback fires only when
	/// that flag is set after the other two. Every qualifying set fires it again.
	/// </summary>
	private void CheckShopComplete()
	{
		if (this._crm && this._firstTimeOffer && this._shopItemDetails && this.OnCompletedShopData != null)
		{
			this.OnCompletedShopData();
		}
	}

	private bool _crm;

	private bool _firstTimeOffer;

	private bool _shopItemDetails;
}

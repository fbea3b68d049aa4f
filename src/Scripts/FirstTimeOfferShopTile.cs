/*
 * Fills the first-time offer tile from the dashboard's FirstTimeOfferModel and reports the chosen
 * shop item ID through OnClick. UpdateData shows price, chips, gold, installment terms, VIP points
 * and an overall bonus. A click passes the ID on and then has SpecialOfferManager remove the
 * first-time offer views.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FirstTimeOfferShopTile : MonoBehaviour
{
	public Action<string> OnClick;

	public void UpdateData()
	{
		FirstTimeOfferModel firstTimeOfferModel = Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel;
		this._buttonLabel.text = firstTimeOfferModel.ShopItemDetails.Price;
		this._chipsValue.text = Utilities.FormatMoneyDelimiter(firstTimeOfferModel.ShopItemDetails.ValueWithBonus, "undefined");
		this._goldValue.text = Utilities.FormatMoneyDelimiter(firstTimeOfferModel.FirstTimeOfferData.prizes.Find((VipPrize x) => x.type == "gift_points").value, "undefined");
		this._bonusDescription.SetParameter(0, Utilities.FormatMoneyDelimiter(firstTimeOfferModel.FirstTimeOfferData.installment_amount, "undefined"));
		this._bonusDescription.SetParameter(1, firstTimeOfferModel.FirstTimeOfferData.installment_count.ToString());
		this._vipPoint.text = "+" + firstTimeOfferModel.VipBundle.vip_points;
		// Total chips add every installment to the upfront purchase, and the bonus is measured
		// against the value without bonus. For 5 installments of 1000 plus 12000, against 10000:
		// 17000 / 10000 - 1 = 0.7, shown as +70%. The int cast truncates.
		long totalChips = firstTimeOfferModel.FirstTimeOfferData.installment_amount * (long)firstTimeOfferModel.FirstTimeOfferData.installment_count + firstTimeOfferModel.ShopItemDetails.ValueWithBonus;
		int bonusPercent = (int)(((float)totalChips / (float)firstTimeOfferModel.ShopItemDetails.ValueWithoutBonus - 1f) * 100f);
		this._bonus.text = "+" + bonusPercent + "%";
		this._button.onClick.AddListener(new UnityAction(this.OnButtonClick));
	}

	private void OnDestroy()
	{
		this._button.onClick.RemoveListener(new UnityAction(this.OnButtonClick));
		this.OnClick = null;
	}

	private void OnButtonClick()
	{
		// With no subscriber, the click does nothing and the offer views stay.
		if (this.OnClick != null)
		{
			string id = Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.ShopItemDetails.ID;
			this.OnClick(id);
			Singleton<SpecialOfferManager>.Instance.RemoveFirstTimeOfferViews();
		}
	}

	[SerializeField]
	private Text _bonus;

	[SerializeField]
	private Text _vipPoint;

	[SerializeField]
	private Text _chipsValue;

	[SerializeField]
	private Text _goldValue;

	[SerializeField]
	private LocalizableText _bonusDescription;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Text _buttonLabel;
}

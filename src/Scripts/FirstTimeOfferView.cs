/*
 * Fills a first-time offer news item from its model: price, chip amounts with and without bonus,
 * gift points, installment bonus and VIP points. The buy button is wired to the controller, which
 * opens the shop.
 */
using UnityEngine.UI;
using UnityEngine;

public class FirstTimeOfferView : NewsItemView<FirstTimeOfferModel, FirstTimeOfferController> {

	[SerializeField]
	private Text _gamechipsValue;

	[SerializeField]
	private Text _goldValue;

	[SerializeField]
	private Text _oldGamechipsView;

	[SerializeField]
	private Text _bonusGamechipsValue;

	[SerializeField]
	private LocalizableText _bonusDescription;

	[SerializeField]
	private Text _buyValue;

	[SerializeField]
	private Text _vipPoints;

	[SerializeField]
	private Button _buyButton;

    protected override void Bind() {
		base.Bind();
		_buyValue.text = Model.ShopItemDetails.Price;
		_gamechipsValue.text = Model.ShopItemDetails.ValueWithBonus.FormatMoneyDelimiter();
		_oldGamechipsView.text = Model.ShopItemDetails.ValueWithoutBonus.FormatMoneyDelimiter();
		// Takes the value of the prize whose type is "gift_points".
		_goldValue.text = Model.FirstTimeOfferData.prizes.Find(x => x.type == "gift_points").value.FormatMoneyDelimiter();
		// The total bonus is the installment amount times the count, for example 1000 × 5 = 5000.
		_bonusGamechipsValue.text = (Model.FirstTimeOfferData.installment_amount * Model.FirstTimeOfferData.installment_count).FormatMoneyDelimiter();
		_bonusDescription.SetParameter(0 ,Model.FirstTimeOfferData.installment_amount.FormatMoneyDelimiter());
		_bonusDescription.SetParameter(1 ,Model.FirstTimeOfferData.installment_count.ToString());
		// The frequency is divided by 3600 and truncated, for example 86400 gives 24.
		_bonusDescription.SetParameter(2 , ((int)(Model.FirstTimeOfferData.installment_frequency / 3600)).ToString());
		_vipPoints.text = "+" + Model.VipBundle.vip_points.ToString();
        // The listener is added in Bind and removed in OnDestroy.
        _buyButton.onClick.AddListener(BuyButtonClick);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		_buyButton.onClick.RemoveListener(BuyButtonClick);
	}

	private void BuyButtonClick()
	{
		Controller.BuyItem();
	}
}

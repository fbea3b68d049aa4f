/*
 * Extends a shop tile with a gold figure: the base SetData fills the shared fields, then goldValue
 * is shown with delimiter formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleShopTile : ShopTile
{
	public void SetData(string id, int bonusPercent, int vipPoints, string price, long oldValue, long newValue, long goldValue, bool isMostPopular, bool isBestValue, int index)
	{
		base.SetData(id, bonusPercent, vipPoints, price, oldValue, newValue, isMostPopular, isBestValue, index);
		this._goldValue.text = Utilities.FormatMoneyDelimiter(goldValue, "undefined");
	}

	[SerializeField]
	private Text _goldValue;
}

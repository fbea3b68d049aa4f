/*
 * Pairs an item from the server catalogue with the store's localized metadata for the same
 * product.
 */
using UnityEngine.Purchasing;

public class IAPItemDetails : IAPItem
{
	/// <summary>
	/// Price is the store's display string, and PriceValue and PriceCurrency carry the number and
	/// ISO currency code.
	/// </summary>
	public string Price;
	public string Title;
	public string Description;

	public decimal PriceValue;
	public string PriceCurrency;
		
	#region Public methods

	public static IAPItemDetails Make(IAPItem item, Product product)
	{
		// Only the catalogue fields listed here are copied from the item, and the rest come from
		// the product metadata.
		return new IAPItemDetails()
		{
			ID = item.ID,
			Type = item.Type,
			Value = item.Value,
			BonusPercent = item.BonusPercent,
			TimestampStartBonus = item.TimestampStartBonus,
			TimestampEndBonus = item.TimestampEndBonus,
			Price = product.metadata.localizedPriceString,
			Title = product.metadata.localizedTitle,
			Description = product.metadata.localizedDescription,
			PriceValue = product.metadata.localizedPrice,
			PriceCurrency = product.metadata.isoCurrencyCode
		};
	}
	#endregion
}

/*
 * Shows one prize as its amount with delimiters and an icon chosen by matching the prize's type
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashGrindCardPrizeItem : MonoBehaviour
{
	[SerializeField]
	private Image _iconImage;

	[SerializeField]
	private Text _value;

	[SerializeField]
	private Sprite _gcIcon;

	[SerializeField]
	private Sprite _goldIcon;

	[SerializeField]
	private Sprite _bronzeTicketIcon;

	[SerializeField]
	private Sprite _silverTicketIcon;

	[SerializeField]
	private Sprite _goldenTicketIcon;

	public void UpdatePrizeItem(CashGrindPrize prize)
	{
		_value.text = Utilities.FormatMoneyDelimiter(prize.value);
		// A type that matches no case leaves the icon unchanged, so a reused item keeps the
		// previous prize's sprite.
		switch (prize.type)
		{
		case "gc":
			_iconImage.sprite = _gcIcon;
			break;
		case "gift_points":
			_iconImage.sprite = _goldIcon;
			break;
		case "bronze_ticket":
			_iconImage.sprite = _bronzeTicketIcon;
			break;
		case "silver_ticket":
			_iconImage.sprite = _silverTicketIcon;
			break;
		case "golden_ticket":
			_iconImage.sprite = _goldenTicketIcon;
			break;
		}
	}
}

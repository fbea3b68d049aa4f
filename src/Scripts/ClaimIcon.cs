/*
 * Draws one installment slot of the first-time offer from its index i and the offer data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimIcon : MonoBehaviour
{
	public void UpdateData(int i, FirstTimeOfferData firstTimeOfferData)
	{
		// The current slot gets the active colour and shows collect or collected. Earlier slots
		// show collected or lost, and later slots show a lock. With current_installment 2, slots 0
		// and 1 show their past result, slot 2 is live, and slot 3 is locked.
		this._bgImage.color = ((firstTimeOfferData.current_installment != i) ? this._normalColor : this._activeColor);
		if (firstTimeOfferData.current_installment == i)
		{
			this._icon.sprite = ((!firstTimeOfferData.installment_claimed[i]) ? this._collectIcon : this._collectedIcon);
		}
		else if (firstTimeOfferData.current_installment > i)
		{
			this._icon.sprite = ((!firstTimeOfferData.installment_claimed[i]) ? this._loseIcon : this._collectedIcon);
		}
		else
		{
			this._icon.sprite = this._lockIcon;
		}
	}

	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Image _bgImage;

	[SerializeField]
	private Sprite _collectedIcon;

	[SerializeField]
	private Sprite _collectIcon;

	[SerializeField]
	private Sprite _loseIcon;

	[SerializeField]
	private Sprite _lockIcon;

	[SerializeField]
	private Color _normalColor;

	[SerializeField]
	private Color _activeColor;
}

/*
 * Shows the installment phase of the first-time offer: the payout per installment, a countdown to
 * the next one, a claimed/total counter and one ClaimIcon per installment. Awake creates the
 * icons. UpdateData refreshes the display, subscribes the countdown to TimerService and decides
 * whether the claim button is usable. A click or an expired countdown disables the button and
 * hands off to SpecialOfferManager. OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FirstTimeSubOfferShopTile : MonoBehaviour
{
	public void UpdateData()
	{
		this._button.interactable = true;
		this._chipsValue.text = Utilities.FormatMoneyDelimiter(Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_amount, "undefined");
		long currentServerTime = TimeUtils.GetCurrentServerTime();
		this._timer.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.next_installment_timestamp - currentServerTime));
		// The counter text is the number of true claimed flags, a slash, then installment_count,
		// so three claims out of five installments reads 3/5.
		this._claimDescription.text = (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_claimed.FindAll((bool x) => x).Count.ToString() + "/");
		this._claimDescription.text += Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_count;
		Singleton<TimerService>.Instance.Subscribe(new Action<long>(this.UpdateTimers), false);
		this.UpdateIcons();
		// This replaces the earlier true. The button stays usable only when a sub-offer is ready
		// to collect or the offer status is the string finished.
		this._button.interactable = (Singleton<SpecialOfferManager>.Instance.IsFirstTimeSubOfferActiveReadyToCollect() || Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.status == "finished");
		// Removing before adding keeps a single click listener, however often UpdateData runs.
		this._button.onClick.RemoveListener(new UnityAction(this.OnButtonClick));
		this._button.onClick.AddListener(new UnityAction(this.OnButtonClick));
	}

	private void UpdateTimers(long serverTime)
	{
		this._timer.SetParameter(0, TimeUtils.ConvertTimestampToSignificantParts(Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.next_installment_timestamp - serverTime));
		// Remaining time is next_installment_timestamp minus server time. At zero or below, the
		// tile locks and asks for fresh offer status.
		if (Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.next_installment_timestamp - serverTime <= 0L)
		{
			this.EndTimeAction();
		}
	}

	private void OnButtonClick()
	{
		this.DeactivateTile();
		Singleton<SpecialOfferManager>.Instance.ClaimFirstTimeSubOfferPrize();
	}

	private void EndTimeAction()
	{
		this.DeactivateTile();
		Singleton<SpecialOfferManager>.Instance.GetFirstTimeOfferStatus();
	}

	private void DeactivateTile()
	{
		this._button.interactable = false;
	}

	private void OnDestroy()
	{
		if (Singleton<TimerService>.Instance != null)
		{
			Singleton<TimerService>.Instance.Unsubscribe(new Action<long>(this.UpdateTimers));
		}
		this._button.onClick.RemoveListener(new UnityAction(this.OnButtonClick));
	}

	private void Awake()
	{
		this.CreateClaimIcons();
	}

	private void UpdateIcons()
	{
		FirstTimeOfferData firstTimeOfferData = Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData;
		for (int i = 0; i < this._icons.Count; i++)
		{
			this._icons[i].UpdateData(i, firstTimeOfferData);
		}
	}

	private void CreateClaimIcons()
	{
		// Counting from the current icon total means only missing icons are created, up to
		// installment_count.
		for (int i = this._icons.Count; i < Singleton<DashboardModelsContainer>.Instance.FirstTimeOfferModel.FirstTimeOfferData.installment_count; i++)
		{
			this.CreateIcon(i);
		}
	}

	private void CreateIcon(int i)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._claimPrefab.gameObject);
		gameObject.transform.SetParent(this._claimPanel, false);
		Utilities.ResetTransform(gameObject.transform);
		// Icons keep their creation order, so list index i is the installment index that
		// ClaimIcon.UpdateData receives.
		this._icons.Add(gameObject.GetComponent<ClaimIcon>());
	}

	[SerializeField]
	private Text _chipsValue;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private RectTransform _claimPanel;

	[SerializeField]
	private Text _claimDescription;

	[SerializeField]
	private LocalizableText _timer;

	[SerializeField]
	private ClaimIcon _claimPrefab;

	private List<ClaimIcon> _icons = new List<ClaimIcon>();
}

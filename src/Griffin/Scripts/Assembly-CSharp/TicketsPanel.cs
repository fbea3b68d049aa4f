/*
 * Shows the player's bronze, silver and gold ticket counts by listening to PlayerManager's
 * observable counters. Each change rewrites its label and raises OnTicketCountChange, which the
 * dashboard view uses to refresh its cards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TicketsPanel : MonoBehaviour
{
	[SerializeField] private Text _playerBronzeTickets;
	[SerializeField] private Text _playerSilverTickets;
	[SerializeField] private Text _playerGoldTickets;

	public Action OnTicketCountChange;

	protected void Awake()
	{
		// Labels show "0" until the listeners report values.
		_playerBronzeTickets.text = "0";
		_playerSilverTickets.text = "0";
		_playerGoldTickets.text = "0";

		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.BronzeArenaTickets.AddListener(OnBronzeTicketValueChange, true);
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.SilverArenaTickets.AddListener(OnSilverTicketValueChange, true);
		Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.GoldenArenaTickets.AddListener(OnGoldTicketValueChange, true);
	}

	protected void OnDestroy()
	{
		// PlayerManager may already be destroyed during teardown, so removal is skipped then.
		if (Singleton<PlayerManager>.Instance != null)
		{
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.BronzeArenaTickets.RemoveAllListeners(this);
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.SilverArenaTickets.RemoveAllListeners(this);
			Singleton<PlayerManager>.Instance.OurPlayerInfoMoney.GoldenArenaTickets.RemoveAllListeners(this);
		}
	}

	private void OnBronzeTicketValueChange(int value)
	{
		_playerBronzeTickets.text = value.ToString();
		// Raised after the label update; the null-conditional call tolerates having no
		// subscribers.
		OnTicketCountChange?.Invoke();
	}

	private void OnSilverTicketValueChange(int value)
	{
		_playerSilverTickets.text = value.ToString();
		OnTicketCountChange?.Invoke();
	}

	private void OnGoldTicketValueChange(int value)
	{
		_playerGoldTickets.text = value.ToString();
		OnTicketCountChange?.Invoke();
	}
}

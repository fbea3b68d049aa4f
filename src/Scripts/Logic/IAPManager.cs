/*
 * Wraps Unity Purchasing as a singleton store listener. Initialize fetches the item list from a
 * server feed. On success each item is registered as a consumable and Unity Purchasing starts, and
 * OnInitialized stores the controller and sets READY. A feed or store failure sets NOT_AVAILABLE.
 * Each purchase returns Pending to the store and sends the receipt to the server, and the purchase
 * is confirmed and reported OK only after the server accepts it. Results reach listeners through
 * OnPurchaseResult with the product id, and status changes through OnStatusChange.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System;
using System.Collections.Generic;
using System.Collections;

public class IAPManager : Singleton<IAPManager>, IStoreListener
{
	public Action<IAPStatus> OnStatusChange;

	public Action<string, IAPPurchaseResult> OnPurchaseResult;

	private IStoreController _controller;

	private IExtensionProvider _extensions;

	private IAppleExtensions _appleExtensions;

	/// <summary>
	/// Starts at INITIALIZING and moves only through SetStatus.
	/// </summary>
	private IAPStatus _status = IAPStatus.INITIALIZING;

	private List<IAPItem> _items;

	private string _xmlHost;

	private int _playerId;

	private int _gameNumber;

	private int _affiliateId;

	public IAPStatus Status
	{
		get
		{
			return _status;
		}
	}

	public bool explicitRestoreTransaction
	{
		get
		{
			// Restore is exposed only when the store supplied Apple extensions.
			return (_appleExtensions != null);
		}
	}

	public void Initialize(string xmlHost, int gameNumber, int playerId, int affiliateId, string localeChain)
	{
		_xmlHost = xmlHost;
		_playerId = playerId;
		_gameNumber = gameNumber;
		_affiliateId = affiliateId;

		IAPItemsFeed feed = new IAPItemsFeed(xmlHost, gameNumber, affiliateId, playerId, localeChain);

		feed.RequestFeedDataAsync(items => InitializePurchasing(items), IAPFeedFailed);
	}

	/// <summary>
	/// Requires initialization, because both _items and _controller are read. The server catalogue
	/// order is kept, and items the store lacks or cannot sell are skipped.
	/// </summary>
	public List<IAPItemDetails> GetItems()
	{
		var output = new List<IAPItemDetails>();

		foreach (var item in _items)
		{
			var unityItem = _controller.products.WithID(item.ID);
			if (unityItem == null || !unityItem.availableToPurchase)
				continue;
			output.Add(IAPItemDetails.Make(item, unityItem));
		}

		return output;
	}

	/// <summary>
	/// Same as GetItems, but items of other types are skipped before the store lookup.
	/// </summary>
	public List<IAPItemDetails> GetItems(IAPItem.ItemType type)
	{
		var output = new List<IAPItemDetails>();

		foreach (var item in _items)
		{
			if(item.Type != type)
				continue;

			var unityItem = _controller.products.WithID(item.ID);
			if(unityItem == null || !unityItem.availableToPurchase)
				continue;

			output.Add(IAPItemDetails.Make(item, unityItem));
		}

		return output;
	}
		
	public void Purchase(string id)
	{
		var status = Status;
		// When not ready, the failure is reported one frame end later through the coroutine, so
		// callers always get their result through OnPurchaseResult.
		if(status != IAPStatus.READY)
		{
			StartCoroutine(DefferedPurchaseResult(id));
			return;
		}

		var product = _controller.products.WithID(id);
		// The payload is built as player id, price and currency joined by "|". For example, player
		// 42 buying a 4.99 item in USD gives "42|4.99|USD".
		string payload = _playerId + "|" + product.metadata.localizedPrice + "|" + product.metadata.isoCurrencyCode;
		_controller.InitiatePurchase(id, payload);
	}

	public void RestoreTransactions(Action<bool> onComplete)
	{
		// On stores without Apple extensions nothing happens and onComplete is not invoked.
		if(_appleExtensions != null)
		{
			_appleExtensions.RestoreTransactions(onComplete);
		}
	}

	#region IStoreListener callbacks

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_controller = controller;
		_extensions = extensions;
		_appleExtensions = _extensions.GetExtension<IAppleExtensions>();

		if (_appleExtensions != null)
		{
			_appleExtensions.RegisterPurchaseDeferredListener(OnPurchaseDeffered);
		}

		SetStatus(IAPStatus.READY);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		SetStatus(IAPStatus.NOT_AVAILABLE);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		ValidateReceipt(e.purchasedProduct);
		// Pending leaves the transaction open in the store until ValidateReceiptSuccess confirms
		// it, so a purchase the server rejects stays unconfirmed.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
	{
		// A pending or duplicate failure that still carries a receipt is sent for validation, so
		// an earlier interrupted purchase can still complete instead of being reported as failed.
		if(error == PurchaseFailureReason.ExistingPurchasePending || error == PurchaseFailureReason.DuplicateTransaction)
		{
			if(product.hasReceipt)
			{
				ValidateReceipt(product);
				return;
			}
		}

		if(OnPurchaseResult != null)
		{
			// Each handled reason maps to its own result. A reason not listed here produces no
			// callback.
			switch(error)
			{
				case PurchaseFailureReason.PurchasingUnavailable:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.PURCHASING_UNAVAILABLE);
				break;

				case PurchaseFailureReason.ExistingPurchasePending:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.EXISTING_PURCHASE_PENDING);
				break;

				case PurchaseFailureReason.ProductUnavailable:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.PRODUCT_UNAVAILABLE);
				break;

				case PurchaseFailureReason.SignatureInvalid:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.SIGNATURE_INVALID);
				break;

				case PurchaseFailureReason.UserCancelled:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.USER_CANCELLED);
				break;

				case PurchaseFailureReason.PaymentDeclined:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.PAYMENT_DECLINED);
				break;

				case PurchaseFailureReason.DuplicateTransaction:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.DUPLICATED_TRANSACTION);
				break;

				case PurchaseFailureReason.Unknown:
					OnPurchaseResult(product.definition.id, IAPPurchaseResult.UNKNOWN_ERROR);
				break;
			}
		}
	}

	private void OnPurchaseDeffered(Product product)
	{
		if(OnPurchaseResult != null)
		{
			OnPurchaseResult(product.definition.id, IAPPurchaseResult.DEFFERED);
		}
	}

	#endregion

	#region Private methods

	private void InitializePurchasing(List<IAPItem> items)
	{ 
		_items = items;

		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);

		foreach(var item in items)
		{
			// Every item is registered as Consumable whatever its Type.
			builder.AddProduct(item.ID, ProductType.Consumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	private void IAPFeedFailed()
	{
		SetStatus(IAPStatus.NOT_AVAILABLE);
	}

	private void SetStatus(IAPStatus status)
	{
		_status = status;

		if(OnStatusChange != null)
		{
			OnStatusChange(_status);
		}
	}
	private void ValidateReceipt(Product product)
	{
		// The catalogue entry is matched by product id to supply its Service to the receipt feed.
		var item = _items.Find(delegate(IAPItem i)
		{
			return i.ID == product.definition.id;
		});

		IAPReceiptFeed feed = new IAPReceiptFeed(_xmlHost, _gameNumber, _affiliateId, _playerId);
		feed.RequestFeedDataAsync(product, item.Service, ValidateReceiptSuccess, ValidateReceiptFailure);
	}

	private void ValidateReceiptSuccess(Product product)
	{
		// The purchase is confirmed before listeners hear OK.
		_controller.ConfirmPendingPurchase(product);

		if(OnPurchaseResult != null)
		{
			OnPurchaseResult(product.definition.id, IAPPurchaseResult.OK);
		}
	}

	/// <summary>
	/// The server comment is dropped, and the purchase is left pending rather than confirmed.
	/// </summary>
	private void ValidateReceiptFailure(Product product, string comment)
	{
		if(OnPurchaseResult != null)
		{
			OnPurchaseResult(product.definition.id, IAPPurchaseResult.RECEIPT_INVALID);
		}
	}

	private IEnumerator DefferedPurchaseResult(string id)
	{
		// Waiting for the end of the frame means the result arrives after Purchase has returned.
		yield return new WaitForEndOfFrame();

		if(OnPurchaseResult != null)
		{
			OnPurchaseResult(id, IAPPurchaseResult.PURCHASING_UNAVAILABLE);
		}
	}

	#endregion
}

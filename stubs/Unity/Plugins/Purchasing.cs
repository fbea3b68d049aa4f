// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. It knows the products the
// client adds, priced in the order added on a ladder of store prices, and answers every purchase unpaid
// (PaymentDeclined). Only a test's own call to UnityPurchasing.PayNextPurchaseForTest makes one purchase
// pay, with a Google Play receipt: its Payload holds the signed data (order, product, payload) and a signature.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) => this.id = id;

        public string id { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "USD";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, whereas Unity reports whether the store offers the product.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products) => _products = products;

        public Product WithID(string id) => _products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is dropped, so every type is handled alike, whereas Unity keeps the
        /// type in the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static int _paidPurchasesForTest;

        /// <summary>For tests only: the next purchase is paid instead of declined.</summary>
        public static void PayNextPurchaseForTest() => _paidPurchasesForTest++;

        internal static bool TakePaidPurchase()
        {
            if (_paidPurchasesForTest == 0) return false;
            _paidPurchasesForTest--;
            return true;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization always succeeds and OnInitializeFailed is never called, whereas
            // Unity's initialization can fail, for example when purchasing is unavailable.
            var store = new StandInStore(listener, builder.Products.Select(d => new Product(d)).ToList());
            EngineLoop.RunOnMainThread(() => listener.OnInitialized(store, store));
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;
        private readonly HashSet<Product> _pending = new HashSet<Product>();
        private static readonly decimal[] Prices = { 0.99m, 1.99m, 4.99m, 9.99m, 19.99m, 49.99m, 99.99m };
        private int _transactions;

        public StandInStore(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            for (int i = 0; i < products.Count; i++)
            {
                products[i].metadata.localizedTitle = products[i].definition.id;
                products[i].metadata.localizedPrice = Prices[Math.Min(i, Prices.Length - 1)];
                // Always a dollar string in invariant format, whereas Unity gives the store's
                // localized price in the player's currency.
                products[i].metadata.localizedPriceString = "$" + products[i].metadata.localizedPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = products.WithID(productId);
            EngineLoop.RunOnMainThread(() =>
            {
                if (product == null) return;
                if (_pending.Contains(product)) _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                else if (!UnityPurchasing.TakePaidPurchase()) _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    _pending.Add(product);
                    string order = "GPA.STANDIN-" + ++_transactions;
                    string signedData = JsonConvert.SerializeObject(new { orderId = order, packageName = Application.identifier, productId, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, developerPayload = payload ?? "" });
                    // The signature is a fixed string, not the RSA signature Google Play puts on
                    // real receipts, so a real signature check rejects it.
                    product.receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = order, Payload = JsonConvert.SerializeObject(new { json = signedData, signature = "stand-in" }) });
                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) _pending.Remove(product);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product) => _pending.Remove(product);

        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}

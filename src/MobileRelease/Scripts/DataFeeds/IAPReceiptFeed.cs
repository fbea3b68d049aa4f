/*
 * Sends a completed store purchase's receipt to the payment host for verification and reports the
 * result per product. RequestFeedDataAsync reads the receipt JSON. It sends "fake" store receipts
 * straight to success on a later frame. Otherwise it posts platform-specific parameters: iOS puts
 * the purchase details in the query string and only the receipt in the body, while Android puts
 * everything in the POST body. The reply goes to ParseResponseIos or ParseResponseAndroid, which
 * call onSuccess or onFailure with the same product.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

public class IAPReceiptFeed : DataFeedBase
{
    private const string ANDROID_PAYMENT_VERIFICATION_API_VERSION = "4.0";
    private const string IOS_PAYMENT_VERIFICATION_API_VERSION = "6.0";

    /// <summary>
    /// Mirrors the top-level fields of the purchase receipt JSON. Payload holds the store-specific
    /// data as a string.
    /// </summary>
    public class PurchaseReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    /// <summary>
    /// On Android the receipt's Payload is itself a JSON string holding the signed purchase data
    /// and its signature, which are posted as separate fields.
    /// </summary>
    public class GooglePlayPayload
    {
        public string json;
        public string signature;
    }

    public class GooglePlayResponseItem
    {
        public string orderId;
        public string status;
        public string description;
    }

    /// <summary>
    /// Expected shape of the Android verification reply; only the status of the first element is
    /// checked.
    /// </summary>
    public class GooglePlayResponse
    {
        public GooglePlayResponseItem[] array;
    }

    // These constructor parameters are required in the URL format
    private int _playerId;
    private int _gameNumber;
    private int _affiliateId;

    // This field is initialized in the constructor's body depending on the OS
    private string _siteUrl;


    public IAPReceiptFeed(string xmlHost, int gameNumber, int affiliateId, int playerId) : base(xmlHost)
    {
        _playerId = playerId;
        _gameNumber = gameNumber;
        _affiliateId = affiliateId;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                _siteUrl = "iphone_cb.php";
                break;
            case RuntimePlatform.Android:
                _siteUrl = "android_cb.php";
                break;
            default:
                _siteUrl = string.Empty;
                break;
        }
    }

    public void RequestFeedDataAsync(Product product, int service, Action<Product> onSuccess, Action<Product, string> onFailure)
    {
        SortedDictionary<string, List<string>> parameters = new SortedDictionary<string, List<string>>();
        SortedDictionary<string, List<string>> postParameters = new SortedDictionary<string, List<string>>();

        PurchaseReceipt receipt = JsonConvert.DeserializeObject<PurchaseReceipt>(product.receipt);

        // Receipts from the "fake" store never reach the server and always succeed; onFailure is
        // not called for them.
        if (receipt.Store == "fake")
        {
            Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(FakeStoreProcess(product, onSuccess));
            return;
        }

        // The two platform branches are separate ifs. On any other platform nothing is sent and
        // neither callback ever fires.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            parameters.Add("api_ver", GetSingleURLElement(IOS_PAYMENT_VERIFICATION_API_VERSION));
            parameters.Add("app_name", GetSingleURLElement(Application.identifier));
            parameters.Add("app_ver", GetSingleURLElement(Application.version));
            parameters.Add("pid", GetSingleURLElement(_playerId.ToString()));
            parameters.Add("gg", GetSingleURLElement(Utilities.GameNumberToGG(_gameNumber).ToString()));
            parameters.Add("aff", GetSingleURLElement(_affiliateId.ToString()));
            parameters.Add("service", GetSingleURLElement(service.ToString()));
            parameters.Add("user_currency", GetSingleURLElement(product.metadata.isoCurrencyCode));
            // decimal.ToString() uses the current culture, so the decimal separator sent follows
            // the device locale.
            parameters.Add("user_price", GetSingleURLElement(product.metadata.localizedPrice.ToString()));
            parameters.Add("product_id", GetSingleURLElement(product.definition.id));
            postParameters.Add("receiptdata", GetSingleURLElement(receipt.Payload));

            string postData = FormatPostData(postParameters, true, false);
            string url = FormatFeedURL(parameters, true);

            Singleton<DataFeedDownloader>.Instance.PostDataAsync(url, (response) => ParseResponseIos(response, product, onSuccess, onFailure), postData);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            postParameters.Add("api_ver", GetSingleURLElement(ANDROID_PAYMENT_VERIFICATION_API_VERSION));
            postParameters.Add("app_name", GetSingleURLElement(Application.identifier));
            postParameters.Add("app_ver", GetSingleURLElement(Application.version));
            postParameters.Add("pid", GetSingleURLElement(_playerId.ToString()));
            postParameters.Add("gg", GetSingleURLElement(Utilities.GameNumberToGG(_gameNumber).ToString()));
            postParameters.Add("aff", GetSingleURLElement(_affiliateId.ToString()));
            postParameters.Add("service", GetSingleURLElement(service.ToString()));
            postParameters.Add("user_currency", GetSingleURLElement(product.metadata.isoCurrencyCode));
            postParameters.Add("user_price", GetSingleURLElement(product.metadata.localizedPrice.ToString()));

            // The Payload is parsed a second time as JSON. A payload that is not valid JSON throws
            // here, before any request is made.
            GooglePlayPayload payload = JsonConvert.DeserializeObject<GooglePlayPayload>(receipt.Payload);
            postParameters.Add("signed_data", GetSingleURLElement(payload.json));
            postParameters.Add("signature", GetSingleURLElement(payload.signature));

            string postData = FormatPostData(postParameters, true, true);
            // On Android the URL is built from an empty query dictionary; every value travels in
            // postData.
            string url = FormatFeedURL(parameters, false);

            Singleton<DataFeedDownloader>.Instance.PostDataAsync(url, (response) => ParseResponseAndroid(response, product, onSuccess, onFailure), postData);
        }
    }

    /// <summary>
    /// Success needs all three: a reply that deserializes, a non-empty array, and "ok" as the exact
    /// status of the first element. A JSON "null" reply gives a "Failed:" result. A reply with no
    /// array throws, and the catch turns that into an "Exception:" result. onSuccess is invoked
    /// inside the try, so an exception thrown by onSuccess is also reported through onFailure.
    /// </summary>
    private void ParseResponseAndroid(string response, Product product, Action<Product> onSuccess, Action<Product, string> onFailure)
    {
        try
        {
            GooglePlayResponse result = JsonConvert.DeserializeObject<GooglePlayResponse>(response);
            if (result != null && result.array.Length > 0 && result.array[0].status == "ok")
            {
                if (onSuccess != null)
                    onSuccess(product);
            }
            else
            {
                if (onFailure != null)
                {
                    onFailure(product, "Failed: " + response);
                }
            }
        }
        catch (Exception)
        {
            if (onFailure != null)
            {
                onFailure(product, "Exception: " + response);
            }
        }
    }

    /// <summary>
    /// Only the exact text "OK" counts as success. Different case, extra whitespace or an empty
    /// reply all go to onFailure.
    /// </summary>
    private void ParseResponseIos(string response, Product product, Action<Product> onSuccess, Action<Product, string> onFailure)
    {
        if (response == "OK")
        {
            if (onSuccess != null)
                onSuccess(product);
        }
        else
        {
            if (onFailure != null)
            {
                onFailure(product, "Failed: " + response);
            }
        }
    }

    private IEnumerator FakeStoreProcess(Product product, Action<Product> onSuccess)
    {
        // Waiting until the end of the frame means onSuccess runs after RequestFeedDataAsync has
        // returned, not during that call.
        yield return new WaitForEndOfFrame();
        if (onSuccess != null)
        {
            onSuccess(product);
        }
    }

    protected override string GetSecret()
    {
        return "FEED_SECRET_PLACEHOLDER";
    }

    protected override string GetBaseURL()
    {
        // Builds the host the same way as the items feed, but points at the verification scripts
        // chosen in the constructor.
        Uri hostUri = new Uri(_xmlHost);
        return (Environment.GetEnvironmentVariable("POKER_PAY_HOST") ?? hostUri.Scheme + "://pay2." + hostUri.Host.Replace("www.", string.Empty)) + "/" + _siteUrl + "?";
    }
}

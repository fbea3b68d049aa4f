/*
 * Fetches the list of purchasable items from a payment host and turns the XML reply into IAPItem
 * objects. The constructor picks a script name and a platform label from the running OS.
 * RequestFeedDataAsync builds the query parameters and GetBaseURL supplies the host and script.
 * The downloader's result is passed through Parse before onComplete receives the list.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class IAPItemsFeed : DataFeedBase
{
    private const string ANDROID_PAYMENT_API_VERSION = "7.0";
    private const string IOS_PAYMENT_API_VERSION = "8.0";

    // These constructor parameters are required in the URL format
    private int _playerId;
    private int _gameNumber;
    private int _affiliateId;
    private string _localeChain;

    // These fields are initialized in the constructor's body depending on the OS
    private string _siteUrl;
    private string _platformName;

    public IAPItemsFeed(string xmlHost, int gameNumber, int affiliateId, int playerId, string localeChain) : base(xmlHost)
    {
        _playerId = playerId;
        _gameNumber = gameNumber;
        _affiliateId = affiliateId;
        _localeChain = localeChain;

        // On platforms other than iOS and Android both values stay empty. GetBaseURL then ends in
        // "/?" with no script name, and the request carries an empty platform value.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                _siteUrl = "iphone_def.php";
                // iPad is detected by a substring of the device model, so any model string
                // containing "iPad" reports "ipad".
                _platformName = SystemInfo.deviceModel.Contains("iPad") ? "ipad" : "iphone";
                break;
            case RuntimePlatform.Android:
                _siteUrl = "android_def.php";
                _platformName = "android";
                break;
            default:
                _siteUrl = string.Empty;
                _platformName = string.Empty;
                break;
        }
    }

    public void RequestFeedDataAsync(Action<List<IAPItem>> onComplete, Action onRetryCountReached)
    {
        // A sorted dictionary keeps the parameters in key order, so the same inputs always produce
        // the same query string.
        SortedDictionary<string, List<string>> parameters = new SortedDictionary<string, List<string>>();
        parameters.Add("app_name", GetSingleURLElement(Application.identifier));
        parameters.Add("app_ver", GetSingleURLElement(Application.version));
        parameters.Add("pid", GetSingleURLElement(_playerId.ToString()));
        parameters.Add("platform", GetSingleURLElement(_platformName));
        parameters.Add("gg", GetSingleURLElement(Utilities.GameNumberToGG(_gameNumber).ToString()));
        parameters.Add("lng", GetSingleURLElement(_localeChain));
        parameters.Add("aff", GetSingleURLElement(_affiliateId.ToString()));

        // api_ver is added only on iOS and Android; on other platforms the query carries no
        // api_ver at all.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            parameters.Add("api_ver", GetSingleURLElement(IOS_PAYMENT_API_VERSION));
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            parameters.Add("api_ver", GetSingleURLElement(ANDROID_PAYMENT_API_VERSION));
        }

        string url = FormatFeedURL(parameters, true);

        // Parse runs inside the downloader's success callback, so a parsing exception is raised
        // there and not from this method. onRetryCountReached is forwarded unchanged.
        Singleton<DataFeedDownloader>.Instance.RequestFeedDataAsync(url, (result) => onComplete(Parse(result)), onRetryCountReached, 5);
    }

    protected override string GetBaseURL()
    {
        Uri hostUri = new Uri(_xmlHost);
        return (Environment.GetEnvironmentVariable("POKER_PAY_HOST") ?? hostUri.Scheme + "://pay2." + hostUri.Host.Replace("www.", string.Empty)) + "/" + _siteUrl + "?";
    }

    private List<IAPItem> Parse(string result)
    {
        // The iOS reply names the amount and identifier attributes differently, so the attribute
        // keys are switched before any element is read.
        string AMOUNT = "amount";
        string ID = "id";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AMOUNT = "value";
            ID = "APPLE_ID";
        }

        Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
        parser.LoadXml(result);
        List<IAPItem> items = new List<IAPItem>();

        // Each child element of the reply's root becomes one item; the root itself is not an item.
        // ToXml is called again on every pass.
        for (int i = 0; i < parser.ToXml().Children.Count; ++i)
        {
            SecurityElement elem = parser.ToXml().Children[i] as SecurityElement;
            IAPItem item = new IAPItem();
            item.ID = elem.Attribute(ID);
            item.Type = IAPItem.ParseType(elem.Attribute("in_app_type"));

            string value = elem.Attribute(AMOUNT);
            string bonusPercent = elem.Attribute("bonus_percent");
            string timestampStartString = elem.Attribute("timestamp_start_next");
            string timestampEndString = elem.Attribute("timestamp_end_current");

            // Missing or empty attributes default to 0. Text that is not a number makes Parse
            // throw, and that abandons the whole list.
            item.Value = string.IsNullOrEmpty(value) ? 0 : long.Parse(value);
            item.BonusPercent = string.IsNullOrEmpty(bonusPercent) ? 0 : int.Parse(bonusPercent);
            item.TimestampStartBonus = string.IsNullOrEmpty(timestampStartString) ? 0 : long.Parse(timestampStartString);
            item.TimestampEndBonus = string.IsNullOrEmpty(timestampEndString) ? 0 : long.Parse(timestampEndString);
            items.Add(item);
        }
        return items;
    }
}

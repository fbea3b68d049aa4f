/*
 * Sends a request to move a guest player onto a real login and reports the result through
 * callbacks. RequestAsync stores the data, checks it, and builds the URL parameters. It then
 * queries DataFeedDownloader, and Parse maps the JSON reply to success or an error code. Parse
 * reads the stored TransferData, so another RequestAsync call before the reply arrives changes
 * what that reply is checked against.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

public class GuestTransferFeed : GDAPIDataFeed
{
	public GuestTransferData TransferData;

	private string _localeChain;

	public GuestTransferFeed(string xmlHost, int gameNumber, string localeChain) : base(xmlHost, gameNumber)
	{
		_localeChain = localeChain;
	}

	public void RequestAsync(Action<GuestTransferData> onSuccess, Action<int, string> onError, GuestTransferData data)
	{
		TransferData = data;
		// Invalid input fails locally with code 0, and no request is sent.
		if (!AllCustomParamsAreValid())
		{
			onError(0, "Transfer params are not valid");
			return;
		}
		// A SortedDictionary hands the parameters to FormatFeedURL in key order.
		SortedDictionary<string, List<string>> sortedDictionary = new SortedDictionary<string, List<string>>();
		sortedDictionary.Add("action", GetSingleURLElement("ApiGuest"));
		sortedDictionary.Add("method", GetSingleURLElement(MethodFromLoginType(TransferData.LoginType)));
		sortedDictionary.Add("playerId", GetSingleURLElement(TransferData.PlayerID.ToString()));
		sortedDictionary.Add("la", GetSingleURLElement(_localeChain));
		sortedDictionary.Add("sid", GetSingleURLElement(TransferData.SessionID));
		sortedDictionary.Add("aff", GetSingleURLElement("0"));
		// Social logins send only their data token, and other logins send the login, email and
		// password that validation required.
		if (TransferData.SocialData != null)
		{
			sortedDictionary.Add("data", GetSingleURLElement(TransferData.SocialData));
		}
		else
		{
			sortedDictionary.Add("_login", GetSingleURLElement(TransferData.Login));
			sortedDictionary.Add("_email", GetSingleURLElement(TransferData.Email));
			sortedDictionary.Add("_pass", GetSingleURLElement(TransferData.Password));
		}
		string url = FormatFeedURL(sortedDictionary, true);
		DataFeedDownloader.Instance.RequestFeedDataAsync(url, delegate(string result)
		{
			Parse(result, onSuccess, onError);
		});
	}

	private void Parse(string payload, Action<GuestTransferData> onSuccess, Action<int, string> onError)
	{
		JObject jObject = JObject.Parse(payload);
		// Code 1003 stops at once. A GarvoTia transfer also stops at the first code below 1000,
		// reporting the server message. Any other errors fall through to the generic code 1.
		if (jObject.TryGetValue("errors", out JToken value))
		{
			JArray jArray = value as JArray;
			for (int i = 0; i < jArray.Count; i++)
			{
				JObject errorObject = jArray[i] as JObject;
				int errorCode = errorObject.Value<int>("error");
				switch (errorCode)
				{
				case 1003:
					onError(errorCode, "Account already exists for that social login type");
					return;
				default:
					if (TransferData.LoginType == LoginType.GarvoTia && errorCode < 1000)
					{
						onError(errorCode, "Transfer failed - Garvotia error: " + errorObject.Value<string>("msg"));
						return;
					}
					break;
				}
			}
			onError(1, "Transfer failed");
		}
		else if (jObject.TryGetValue("playerId", out value))
		{
			onSuccess(TransferData);
		}
		else
		{
			onError(2, "Guest Transfer Feed unknown error");
		}
	}

	private string MethodFromLoginType(LoginType type)
	{
		// Login types without a mapping send an empty method value.
		return type switch
		{
			LoginType.GarvoTia => "email", 
			LoginType.Facebook => "facebook", 
			LoginType.Google => "google", 
			LoginType.VKontakte => "vkontakte", 
			_ => string.Empty, 
		};
	}

	private bool IsLoginTypeSocial(LoginType type)
	{
		// Every login type other than None, GarvoTia and Guest is treated as social.
		return type != LoginType.None && type != LoginType.GarvoTia && type != LoginType.Guest;
	}

	private bool AllCustomParamsAreValid()
	{
		// Every login needs a type, a session ID and a non-zero player ID before the type-specific
		// fields are checked.
		if (TransferData.LoginType == LoginType.None || string.IsNullOrEmpty(TransferData.SessionID) || TransferData.PlayerID == 0)
		{
			return false;
		}
		if (IsLoginTypeSocial(TransferData.LoginType))
		{
			return !string.IsNullOrEmpty(TransferData.SocialData);
		}
		return !string.IsNullOrEmpty(TransferData.Password) && !string.IsNullOrEmpty(TransferData.Email) && !string.IsNullOrEmpty(TransferData.Login);
	}
}

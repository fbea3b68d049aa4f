/*
 * Holds the app's start and session parameters: the game number comes from the application
 * identifier, the affiliate ID from the chosen login type and the locale from the system language.
 * GetStartParams builds a fresh value from these on each call. SetSessionParams stores the player
 * ID and session ID in the shared session params and reports them to OnSessionDataReady.
 */
using System;
using UnityEngine;

public class MobileAppParams : Singleton<MobileAppParams>
{
    public Action<MobileSessionParams> OnSessionDataReady;

    private int _affiliateId;
    private int _gameNumber;
    
    /// <summary>
    /// Static, so every instance reads and writes the same session params.
    /// </summary>
    private static MobileSessionParams _sessionParams;

    public MobileStartParams GetStartParams()
	{
		return new MobileStartParams
		{
            XmlHost = Environment.GetEnvironmentVariable("POKER_XML_HOST") ?? "https://www.poker-portal.example",
            GameNumber = _gameNumber, 
			AffiliateID = _affiliateId, 
			VirtualLobbyRoom = 0,
			LocaleChain = FindLocalChain(),	
			TimeZone = string.Empty,
			GameInstance = 0
		}; 
	}

    public void SetSessionParams(int playerID, string sid)
    {
        _sessionParams.PlayerID = playerID;
        _sessionParams.SID = sid;
        if (OnSessionDataReady != null)
        {
            OnSessionDataReady(_sessionParams);
        }
    }

    public MobileSessionParams GetSessionParams()
    {
        return _sessionParams;
    }

    public void SetLoginType(LoginType loginType)
    {
	    // Each listed login type maps to one of two affiliate IDs, depending on whether the game
	    // number is 3000; an unlisted type leaves the previous affiliate unchanged.
	    bool isPokerGame = _gameNumber == 3000;
        switch (loginType)
        {
            case LoginType.GarvoTia: _affiliateId = isPokerGame ? 400200 : 400327; break;
            case LoginType.Facebook: _affiliateId = isPokerGame ? 400199 : 400328; break;
            case LoginType.Google: _affiliateId = isPokerGame ? 400314 : 400329; break;
            case LoginType.Guest: _affiliateId = isPokerGame ? 400373 : 400372; break;
			case LoginType.VKontakte: _affiliateId = isPokerGame ? 400331 : 400330; break;
        }
    }

    private void Awake()
    {
        // An identifier containing "omaha" gives 3001 and any other gives 3000; GetStartParams
        // reports 0 if it is called before Awake.
        _gameNumber = Application.identifier.Contains("omaha") ? 3001 : 3000;
    }

    private string FindLocalChain()
    {
        // Any system language not listed below falls back to "en".
        var locale = "en";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Czech:      locale = "cs"; break;
            case SystemLanguage.German:     locale = "de"; break;
            case SystemLanguage.English:    locale = "en"; break;
            case SystemLanguage.Spanish:    locale = "es"; break;
            case SystemLanguage.French:     locale = "fr"; break;
            case SystemLanguage.Italian:    locale = "it"; break;
            case SystemLanguage.Portuguese: locale = "pt"; break;
            case SystemLanguage.Polish:     locale = "pl"; break;
            case SystemLanguage.Russian:    locale = "ru"; break;
            case SystemLanguage.Turkish:    locale = "tr"; break;
        }
		return locale;
    }
}

/*
 * Exchanges a social provider's access token for a game session and reports the player id, login
 * and session id, or an error code. RequestFeedDataAsync builds the api_account query and Parse
 * reads the XML reply. Code 1001 means the connection failed and 1002 means the reply could not be
 * parsed or lacked fields; any other code comes from the server.
 */
using System;
using System.Collections.Generic;

public class SocialLoginFeed : GDAPIDataFeed
{
    private string _localeChain;

    public SocialLoginFeed(string xmlHost, int gameNumber, string localeChain) : base(xmlHost, gameNumber)
    {
        _localeChain = localeChain;
    }

    public void RequestFeedDataAsync(string loginType, string accessToken, Action<int, string, string> onSuccess, Action<int, string> onError)
    {
        var parameters = new SortedDictionary<string, List<string>>();
        parameters.Add("action", GetSingleURLElement("api_account"));
        parameters.Add("login_type", GetSingleURLElement(loginType));
        parameters.Add("la", GetSingleURLElement(_localeChain));
        parameters.Add("data", GetSingleURLElement(accessToken));
        parameters.Add("mode", GetSingleURLElement("xml"));
        // The affiliate is always sent as "0", whatever the caller's affiliate is.
        parameters.Add("aff", GetSingleURLElement("0"));
        parameters.Add("game_number", GetSingleURLElement(_gameNumber.ToString()));

        string url = FormatFeedURL(parameters, true);
        Singleton<DataFeedDownloader>.Instance.RequestFeedDataAsync(url, (result) => Parse(result, onSuccess, onError), () =>
        {
            if (onError != null)
            {
                onError(1001, "Connection failed");
            }
        }, 1);
    }

    private void Parse(string payload, Action<int, string, string> onSuccess, Action<int, string> onError)
    {
        System.Security.SecurityElement document;
        try
        {
            Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
            parser.LoadXml(payload);
            document = parser.ToXml();
        } catch (Exception)
        {
            if (onError != null)
            {
                onError(1002, "Exception during parsing");
            }
            return;
        }

        string errorCode = document.SearchForTextOfTag("error");
        string errorMessage = document.SearchForTextOfTag("msg");
        // Either tag being present counts as an error. If the error tag is absent or not a number,
        // TryParse overwrites the -1 with 0, so a reply with only msg reports code 0.
        if (!string.IsNullOrEmpty(errorCode) || !string.IsNullOrEmpty(errorMessage))
        {
            if (onError != null)
            {
                int codeInt = -1;
                int.TryParse(errorCode, out codeInt);
                onError(codeInt, errorMessage);
            }
            return;
        }

        string player_id = document.SearchForTextOfTag("playerId");
        string login = document.SearchForTextOfTag("login");
        string sid = document.SearchForTextOfTag("sid");
        // All three values must be non-empty. A playerId that is not a number is still accepted
        // and reported as 0.
        if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(player_id) && !string.IsNullOrEmpty(sid))
        {
            if (onSuccess != null)
            {
                int idInt = 0;
                int.TryParse(player_id, out idInt);
                onSuccess(idInt, login, sid);
            }
        }
        else
        {
            if (onError != null)
            {
                onError(1002, "Required parameters not found: playerId, login, sid");
            }
        }
    }
}

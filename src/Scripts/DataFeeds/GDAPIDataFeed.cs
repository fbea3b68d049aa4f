/*
 * Base for the GD API feeds. CreateParameters starts a sorted parameter set with action, game
 * number and mode, and each subclass adds its own entries. RequestXml then signs the set into a
 * URL, downloads it with retries and parses the reply as XML. A reply holding an error or msg tag
 * goes to onError; any other reply goes to onReply. Connection failure after the last retry and
 * unparsable text also reach onError, with the codes defined here.
 */
using System;
using System.Collections.Generic;
using System.Security;

// The GD API: one endpoint, GET {XmlHost}/xml/gdapi.php?action=…&game_number=N&mode=xml&…&sig=…
// (a signed DataFeedBase query). With mode=xml it answers <response>…</response>, read by tag name;
// an error reply is <response><error>code</error><msg>text</msg></response>.
public class GDAPIDataFeed : DataFeedBase
{
    protected const int CONNECTION_FAILED = 1001;
    protected const int PARSE_FAILED = 1002;

    protected int _gameNumber;

    public GDAPIDataFeed(string xmlHost, int gameNumber) : base(xmlHost)
    {
        _gameNumber = gameNumber;
    }

    protected override string GetBaseURL()
    {
        return _xmlHost + "/xml/gdapi.php?";
    }

    /// <summary>
    /// SortedDictionary.Add throws on a duplicate key, so subclasses must not add action,
    /// game_number or mode again.
    /// </summary>
    protected SortedDictionary<string, List<string>> CreateParameters(string action)
    {
        var parameters = new SortedDictionary<string, List<string>>();
        parameters.Add("action", GetSingleURLElement(action));
        parameters.Add("game_number", GetSingleURLElement(_gameNumber.ToString()));
        parameters.Add("mode", GetSingleURLElement("xml"));
        return parameters;
    }

    protected void RequestXml(SortedDictionary<string, List<string>> parameters, Action<SecurityElement> onReply, Action<int, string> onError, int retryCount)
    {
        string url = FormatFeedURL(parameters, true);
        Singleton<DataFeedDownloader>.Instance.RequestFeedDataAsync(url, (payload) => ParseReply(payload, onReply, onError),
            () => onError(CONNECTION_FAILED, "Connection failed"), retryCount);
    }

    /// <summary>
    /// Example: for tags login and password with only password empty, the result is "Required
    /// parameters not found: password". It is null when every tag has text.
    /// </summary>
    protected static string MissingTags(SecurityElement document, params string[] tags)
    {
        var missing = new List<string>();
        foreach (var tag in tags)
        {
            if (string.IsNullOrEmpty(document.SearchForTextOfTag(tag)))
            {
                missing.Add(tag);
            }
        }
        return missing.Count == 0 ? null : "Required parameters not found: " + string.Join(", ", missing);
    }

    private static void ParseReply(string payload, Action<SecurityElement> onReply, Action<int, string> onError)
    {
        SecurityElement document;
        try
        {
            Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
            parser.LoadXml(payload);
            document = parser.ToXml();
        }
        catch (Exception)
        {
            // Any exception while loading the XML is reported as PARSE_FAILED, whatever its type.
            onError(PARSE_FAILED, "Exception during parsing");
            return;
        }

        string errorCode = document.SearchForTextOfTag("error");
        string errorMessage = document.SearchForTextOfTag("msg");
        if (!string.IsNullOrEmpty(errorCode) || !string.IsNullOrEmpty(errorMessage))
        {
            int code;
            // An error code that is missing or not numeric becomes -1. Example:
            // "<error>42</error>" with no msg gives (42, "Error 42").
            if (!int.TryParse(errorCode, out code))
            {
                code = -1;
            }
            onError(code, string.IsNullOrEmpty(errorMessage) ? "Error " + errorCode : errorMessage);
            return;
        }
        onReply(document);
    }
}

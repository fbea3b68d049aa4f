/*
 * Requests a password reminder for a nick or an email, allowing one retry, and passes the reply's
 * message text to onSuccess. Unlike the other account feeds, onError receives the numeric code as
 * well, with PARSE_FAILED when the message tag is empty or missing.
 */
using System;

// action=remind_password&login=nick or email; reply <message>text for the player</message>.
public class PasswordRemindFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 1;

    public PasswordRemindFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(Action<string> onSuccess, Action<int, string> onError, string nickOrEmail)
    {
        var parameters = CreateParameters("remind_password");
        parameters.Add("login", GetSingleURLElement(nickOrEmail));
        RequestXml(parameters, (document) =>
        {
            string missing = MissingTags(document, "message");
            if (missing != null)
            {
                onError(PARSE_FAILED, missing);
                return;
            }
            onSuccess(document.SearchForTextOfTag("message"));
        }, onError, RETRY_COUNT);
    }
}

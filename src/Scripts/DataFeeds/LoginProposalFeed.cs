/*
 * Asks for a login suggestion for an email, allowing one retry, and passes the reply's login text
 * to onSuccess. Errors reach onError as message text only, and a reply without login text counts
 * as an error.
 */
using System;

// action=login_proposal&email=E; reply <login>a free nick</login>.
public class LoginProposalFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 1;

    public LoginProposalFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(Action<string> onSuccess, Action<string> onError, string email)
    {
        var parameters = CreateParameters("login_proposal");
        parameters.Add("email", GetSingleURLElement(email));
        RequestXml(parameters, (document) =>
        {
            string missing = MissingTags(document, "login");
            if (missing != null)
            {
                onError(missing);
                return;
            }
            onSuccess(document.SearchForTextOfTag("login"));
        }, (code, message) => onError(message), RETRY_COUNT);
    }
}

/*
 * Creates a guest account with up to three retries and passes the reply's login and password to
 * onSuccess, always with false as the third argument. Every failure goes to onError as a
 * Session-stage error with its code; a reply missing either tag uses PARSE_FAILED.
 */
using System;

// action=new_guest; reply <login>guest name</login><password>plain password</password>.
public class NewGuestAccountFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 3;

    public NewGuestAccountFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(Action<string, string, bool> onSuccess, Action<LoginManager.Stage, int, string> onError)
    {
        RequestXml(CreateParameters("new_guest"), (document) =>
        {
            string missing = MissingTags(document, "login", "password");
            if (missing != null)
            {
                onError(LoginManager.Stage.Session, PARSE_FAILED, missing);
                return;
            }
            onSuccess(document.SearchForTextOfTag("login"), document.SearchForTextOfTag("password"), false);
        }, (code, message) => onError(LoginManager.Stage.Session, code, message), RETRY_COUNT);
    }
}

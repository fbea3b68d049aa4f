/*
 * Registers an account with email, login and password, allowing one retry, and passes the login
 * from the reply to onSuccess. Server, connection and parse errors reach onError as message text
 * only, without their code. A reply with no login text is reported as a missing-parameter message.
 */
using System;

// action=register&email=E&login=L&pass=P; reply <login>L</login> once the account exists.
public class GDRegistrationFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 1;

    public GDRegistrationFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(Action<string> onSuccess, Action<string> onError, MobileAuthenticationViewsManager.RegisterData data)
    {
        var parameters = CreateParameters("register");
        parameters.Add("email", GetSingleURLElement(data.Email));
        parameters.Add("login", GetSingleURLElement(data.Login));
        parameters.Add("pass", GetSingleURLElement(data.Pass));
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

/*
 * Checks an email and password with the GD API, allowing one retry, and passes the email from the
 * reply to onSuccess. Any server, connection or parse error, or a reply without email text,
 * reaches onError as message text without its code.
 */
using System;

// action=validate_account&email=E&pass=P; reply <email>E</email> when both may be registered.
public class NewAccountValidationFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 1;

    public NewAccountValidationFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(Action<string> onSuccess, Action<string> onError, string email, string pass)
    {
        var parameters = CreateParameters("validate_account");
        parameters.Add("email", GetSingleURLElement(email));
        parameters.Add("pass", GetSingleURLElement(pass));
        RequestXml(parameters, (document) =>
        {
            string missing = MissingTags(document, "email");
            if (missing != null)
            {
                onError(missing);
                return;
            }
            onSuccess(document.SearchForTextOfTag("email"));
        }, (code, message) => onError(message), RETRY_COUNT);
    }
}

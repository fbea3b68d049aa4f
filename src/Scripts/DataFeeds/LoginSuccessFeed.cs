/*
 * Reports a player's successful login with one retry. The reply's content is not read, and
 * failures are only logged as warnings with their code and message.
 */
using UnityEngine;

// action=login_success&playerId=N; reply <ok>1</ok>, read for errors only.
public class LoginSuccessFeed : GDAPIDataFeed
{
    public LoginSuccessFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(int playerId)
    {
        var parameters = CreateParameters("login_success");
        parameters.Add("playerId", GetSingleURLElement(playerId.ToString()));
        RequestXml(parameters, (document) => { }, (code, message) => Debug.LogWarning("LoginSuccessFeed: " + code + " " + message), 1);
    }
}

/*
 * Sends a keep-alive for a player's session with one retry. A successful reply is ignored, and any
 * failure is only logged as a warning with its code and message.
 */
using UnityEngine;

// action=keep_alive&playerId=N&sid=S; reply <ok>1</ok>, read for errors only.
public class KeepAliveSessionFeed : GDAPIDataFeed
{
    public KeepAliveSessionFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestAsync(int playerId, string sid)
    {
        var parameters = CreateParameters("keep_alive");
        parameters.Add("playerId", GetSingleURLElement(playerId.ToString()));
        parameters.Add("sid", GetSingleURLElement(sid));
        RequestXml(parameters, (document) => { }, (code, message) => Debug.LogWarning("KeepAliveSessionFeed: " + code + " " + message), 1);
    }
}

/*
 * Fetches nick and avatar URL for several players in one GD API request, with two retries, and
 * returns them as BasicPlayerInfo objects. Each ID becomes its own repeated playerId value, so the
 * signature covers the IDs in list order. Errors are only logged, so onComplete is never called on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class BasicPlayerInfo
{
    public int PlayerID;
    public string Nick;
    public string AvatarURL;
}

// action=player_info&playerId=1&playerId=2…; reply one
// <player><playerId>1</playerId><nick>N</nick><avatar_url>U</avatar_url></player> per known player.
public class PlayerInfoDataFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 2;

    public PlayerInfoDataFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestFeedDataAsync(List<int> playerIds, Action<List<BasicPlayerInfo>> onComplete)
    {
        var parameters = CreateParameters("player_info");
        parameters.Add("playerId", playerIds.ConvertAll(id => id.ToString()));
        RequestXml(parameters, (document) =>
        {
            var players = new List<BasicPlayerInfo>();
            // Only direct children tagged player with a numeric playerId are kept, so the result
            // can be shorter than the ID list. A reply with no children gives an empty list, and a
            // missing nick or avatar stays null.
            foreach (SecurityElement player in document.Children ?? new System.Collections.ArrayList())
            {
                int id;
                if (player.Tag == "player" && int.TryParse(player.SearchForTextOfTag("playerId"), out id))
                {
                    players.Add(new BasicPlayerInfo { PlayerID = id, Nick = player.SearchForTextOfTag("nick"), AvatarURL = player.SearchForTextOfTag("avatar_url") });
                }
            }
            onComplete(players);
        }, (code, message) => Debug.LogWarning("PlayerInfoDataFeed: " + code + " " + message), RETRY_COUNT);
    }
}

/*
 * Fetches each listed player's best winning poker hand in one GD API request, with two retries,
 * and returns the results as BasicPlayersResults objects. The player IDs go out as repeated
 * playerId values in list order, so the signature covers them in that order. Errors are only
 * logged, so onComplete is not called when the request fails.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class BasicPlayersResults
{
    public int PlayerID;
    public string BestHand;
}

// action=players_results&playerId=1&playerId=2…; reply one
// <player><playerId>1</playerId><poker_best_winning_hand>cards</poker_best_winning_hand></player>
// per known player (names as in PlayersResultsFeedData; the hand as CardSet(string) reads it).
public class PlayersResultsDataFeed : GDAPIDataFeed
{
    private const int RETRY_COUNT = 2;

    public PlayersResultsDataFeed(string xmlHost, int gameNumber) : base(xmlHost, gameNumber)
    {
    }

    public void RequestFeedDataAsync(List<int> playerIds, Action<List<BasicPlayersResults>> onComplete)
    {
        var parameters = CreateParameters("players_results");
        parameters.Add("playerId", playerIds.ConvertAll(id => id.ToString()));
        RequestXml(parameters, (document) =>
        {
            var results = new List<BasicPlayersResults>();
            // Only direct children tagged player with a numeric playerId are kept, so unknown
            // players are absent from the result. A reply with no children yields an empty list.
            foreach (SecurityElement player in document.Children ?? new System.Collections.ArrayList())
            {
                int id;
                if (player.Tag == "player" && int.TryParse(player.SearchForTextOfTag("playerId"), out id))
                {
                    // A missing hand tag becomes an empty string, so BestHand is never null.
                    results.Add(new BasicPlayersResults { PlayerID = id, BestHand = player.SearchForTextOfTag("poker_best_winning_hand") ?? string.Empty });
                }
            }
            onComplete(results);
        }, (code, message) => Debug.LogWarning("PlayersResultsDataFeed: " + code + " " + message), RETRY_COUNT);
    }
}

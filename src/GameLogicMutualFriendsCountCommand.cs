/*
 * Updates another player's friend counts from a server payload by looking up that player's
 * statistics by playerId and writing both counts into them. A null payload or a missing
 * PlayerManager is skipped. Any exception from parsing or from the update is logged instead of
 * propagated.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogicMutualFriendsCountCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        try
        {
            FriendsCount friendsCount = JsonConvert.DeserializeObject<FriendsCount>(payload);
            if (friendsCount != null && Singleton<PlayerManager>.Instance != null)
            {
                PlayerStatistics statistics = Singleton<PlayerManager>.Instance.GetPlayerStatistics(friendsCount.playerId, false);
                // mutual_friends_count goes to BuddiesCount and common_friends_count goes to
                // MutualBuddiesCount.
                statistics.BuddiesCount.Value = friendsCount.mutual_friends_count;
                statistics.MutualBuddiesCount.Value = friendsCount.common_friends_count;
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicMutualFriendsCountCommand.Execute: " + exception, exception.StackTrace, LogType.Exception);
        }
    }

    private class FriendsCount
    {
        public int playerId;
        public int mutual_friends_count;
        public int common_friends_count;
    }
}

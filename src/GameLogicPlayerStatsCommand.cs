/*
 * Turns player statistics payloads into PlayerStatistics updates, with the command name deciding
 * the target. other_player_stats_poker updates the player named by playerId; any other command
 * updates the local player, including the session, tournament and jackpot arena sections. Lifetime
 * entries are folded into totals and maxima across game types. Per-section entries are converted
 * into GameStatistics or JackpotArenaStatistics and stored per game type, tournament or arena.
 * Failures are logged at each level instead of thrown, so one bad section does not block the
 * others.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogicPlayerStatsCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        // The outer catch also covers deserialization errors raised before either update path
        // runs.
        try
        {
            StatsArray stats = JsonConvert.DeserializeObject<StatsArray>(payload);
            if (command == "other_player_stats_poker")
            {
                UpdatePlayerStatistics(stats);
            }
            else
            {
                UpdateHeroStatistics(stats);
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.Execute: " + exception, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Sums money won, keeps the maximum of the pot, bankroll and stake values, and records games
    /// played per raw game_type; null entries are skipped. Maxima start at 0, so if every value is
    /// negative the result is 0.
    /// </summary>
    private static void UpdateLifetimeStats(PlayerStatistics playerStats, PlayerStats[] lifetimeStats)
    {
        long moneyWon = 0L;
        long biggestPotWon = 0L;
        int gamesPlayed = 0;
        long biggestBankroll = 0L;
        int biggestStakeBB = 0;
        foreach (PlayerStats stats in lifetimeStats)
        {
            if (stats != null)
            {
                moneyWon += stats.cash_games_money_won;
                biggestPotWon = stats.cash_games_biggest_pot_won > biggestPotWon ? stats.cash_games_biggest_pot_won : biggestPotWon;
                // The map is keyed by the raw game_type int and is not cleared here. A later entry
                // with the same game type overwrites the earlier one, and keys from earlier calls
                // remain.
                playerStats.CashGamesPlayedMap[stats.game_type] = stats.cash_games_played;
                biggestBankroll = stats.biggest_bankroll > biggestBankroll ? stats.biggest_bankroll : biggestBankroll;
                biggestStakeBB = stats.cash_games_biggest_stake_bb > biggestStakeBB ? stats.cash_games_biggest_stake_bb : biggestStakeBB;
                GameType gameType = (GameType)stats.game_type;
                // UNDEFINED falls back to the connection manager's default game type for the
                // per-type statistics, while the played map above still uses the raw value.
                if (gameType == GameType.UNDEFINED)
                {
                    gameType = Singleton<ConnectionManager>.Instance.DefaultGameType;
                }
                playerStats.SetLifetimeGameTypeStatistics(gameType, PlayerStatsToGameStats(stats));
            }
        }
        // Games played is summed over the whole map, not just this payload; for example, a map
        // holding {1: 10, 2: 5} gives 15.
        foreach (KeyValuePair<int, int> played in playerStats.CashGamesPlayedMap)
        {
            gamesPlayed += played.Value;
        }
        // Each total is assigned once, with its final value, after the loop.
        playerStats.CashGamesMoneyWon.Value = moneyWon;
        playerStats.CashGamesBiggestPotWon.Value = biggestPotWon;
        playerStats.CashGamesPlayed.Value = gamesPlayed;
        playerStats.BiggestBankroll.Value = biggestBankroll;
        playerStats.CashGamesBiggestStakeBB.Value = biggestStakeBB;
    }

    private static void UpdatePlayerStatistics(StatsArray playerStats)
    {
        if (playerStats == null || Singleton<PlayerManager>.Instance == null)
        {
            return;
        }
        try
        {
            // Lifetime data is applied only when the player id is positive.
            if (playerStats.playerId > 0 && playerStats.lifetime_stats != null)
            {
                UpdateLifetimeStats(Singleton<PlayerManager>.Instance.GetPlayerStatistics(playerStats.playerId, false), playerStats.lifetime_stats);
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.UpdatePlayerStatistics lifetimeStats: " + exception, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Sections run in the order lifetime, session, tournament, then jackpot arena, and each writes
    /// to PlayerManager.PlayerStats.
    /// </summary>
    private static void UpdateHeroStatistics(StatsArray playerStats)
    {
        if (playerStats == null || Singleton<PlayerManager>.Instance == null)
        {
            return;
        }
        try
        {
            if (playerStats.lifetime_stats != null)
            {
                UpdateLifetimeStats(Singleton<PlayerManager>.Instance.PlayerStats, playerStats.lifetime_stats);
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.UpdateHeroStatistics lifetimeStats: " + exception, exception.StackTrace, LogType.Exception);
        }
        try
        {
            // Session stats also require ConnectionManager, because UNDEFINED game types are
            // resolved through it.
            if (playerStats.session_stats != null && Singleton<ConnectionManager>.Instance != null)
            {
                foreach (PlayerStats stats in playerStats.session_stats)
                {
                    if (stats != null)
                    {
                        GameType gameType = (GameType)stats.game_type;
                        if (gameType == GameType.UNDEFINED)
                        {
                            gameType = Singleton<ConnectionManager>.Instance.DefaultGameType;
                        }
                        Singleton<PlayerManager>.Instance.PlayerStats.SetSessionGameTypeStatistics(gameType, PlayerStatsToGameStats(stats));
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.UpdateHeroStatistics sessionStats:  " + exception, exception.StackTrace, LogType.Exception);
        }
        try
        {
            if (playerStats.tournament_stats != null)
            {
                foreach (PlayerStats stats in playerStats.tournament_stats)
                {
                    if (stats != null)
                    {
                        // Tournament entries are keyed by tournament_id, not by game type.
                        Singleton<PlayerManager>.Instance.PlayerStats.SetSessionTournamentStatistics(stats.tournament_id, PlayerStatsToGameStats(stats));
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.UpdateHeroStatistics tournamentStats:  " + exception, exception.StackTrace, LogType.Exception);
        }
        try
        {
            if (playerStats.jackpot_arena_stats != null)
            {
                foreach (JackpotArenaStats stats in playerStats.jackpot_arena_stats)
                {
                    if (stats != null)
                    {
                        // Jackpot arena entries are keyed by arena name.
                        Singleton<PlayerManager>.Instance.PlayerStats.SetJackpotArenaStatistics(stats.arena, JackpotArenaStatsToStatistics(stats));
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Singleton<ApplicationLogger>.Instance.HandleLog("GameLogicPlayerStatsCommand.UpdateHeroStatistics tournamentStats:  " + exception, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Copies the six jackpot arena counters field by field.
    /// </summary>
    private static PlayerStatistics.JackpotArenaStatistics JackpotArenaStatsToStatistics(JackpotArenaStats stats)
    {
        return new PlayerStatistics.JackpotArenaStatistics
        {
            ArenaPlayed = stats.arenas_played,
            ArenaWon = stats.arenas_won,
            BiggestPrize = stats.biggest_prize,
            EliminationsPlayed = stats.eliminations_played,
            EliminationWon = stats.eliminations_won,
            TotalMoneyWon = stats.total_money_won
        };
    }

    /// <summary>
    /// Copies ten counters into GameStatistics, with games_present becoming HandsPlayed. Other
    /// PlayerStats fields, such as games_VPIP_after_flop and the tournament counts, are not carried
    /// over.
    /// </summary>
    private static PlayerStatistics.GameStatistics PlayerStatsToGameStats(PlayerStats playerStats)
    {
        return new PlayerStatistics.GameStatistics
        {
            HandsPlayed = playerStats.games_present,
            GamesCBetFireOpportunity = playerStats.games_cbet_flop_fire_opportunity,
            GamesCBetFired = playerStats.games_cbet_flop_fired,
            GamesRaisedPreflop = playerStats.games_raised_preflop,
            GamesShowdown = playerStats.games_showdown,
            GamesShowdownWon = playerStats.games_showdown_won,
            GamesVPIPBeforeFlop = playerStats.games_VPIP_before_flop,
            GamesWonWithoutShowdown = playerStats.games_won_without_showdown,
            TotalBets = playerStats.total_bets,
            TotalCalls = playerStats.total_calls
        };
    }

    /// <summary>
    /// Payload shape. Which arrays are read depends on the command, and a missing array stays null
    /// and is skipped.
    /// </summary>
    private class StatsArray
    {
        public int playerId;
        public PlayerStats[] lifetime_stats;
        public PlayerStats[] tournament_stats;
        public PlayerStats[] session_stats;
        public JackpotArenaStats[] jackpot_arena_stats;
    }

    /// <summary>
    /// One statistics row. game_type holds a GameType value as an int, and tournament_id is read
    /// only for tournament rows.
    /// </summary>
    private class PlayerStats
    {
        public int games_present;
        public int games_VPIP_before_flop;
        public int games_VPIP_after_flop;
        public int games_raised_preflop;
        public int games_showdown;
        public int games_showdown_won;
        public int games_cbet_flop_fired;
        public int games_cbet_flop_fire_opportunity;
        public int total_bets;
        public int total_calls;
        public long money_won_without_showdown;
        public int games_won_without_showdown;
        public int cash_games_played;
        public long cash_games_biggest_pot_won;
        public long cash_games_money_won;
        public int tournaments_played;
        public int tournaments_won;
        public int tournaments_in_cash;
        public long tournaments_biggest_prize;
        public int game_type;
        public int tournament_id;
        public int cash_games_biggest_stake_bb;
        public long biggest_bankroll;
    }

    /// <summary>
    /// One arena's counters, stored under its arena name.
    /// </summary>
    private class JackpotArenaStats
    {
        public string arena;
        public int arenas_played;
        public int arenas_won;
        public long biggest_prize;
        public int eliminations_played;
        public int eliminations_won;
        public long total_money_won;
    }
}

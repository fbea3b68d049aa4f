/*
 * Keeps the local player's money, level and statistics, and caches data about other players
 * fetched on demand. Basic info and results lookups are batched: a cache miss queues the caller's
 * callback in a RequestCache and schedules at most one coroutine per kind. At the end of the frame
 * that coroutine takes all queued IDs, clears the queue and sends one data-feed request. As each
 * record arrives, it is cached and the callbacks queued for its PlayerID are dispatched.
 * Initialize must run before the first batch is sent, because the coroutines use the feeds it
 * creates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PlayerManager : Singleton<PlayerManager>
{
    /// <summary>
    /// Added to TimeUtils.GetTimestampNow() to set a statistics object's expiry, in that
    /// timestamp's units.
    /// </summary>
    private const long CACHE_TIME = 300;

    /// <summary>
    /// Only updates carrying this ID change OurPlayerInfoMoney or PlayerInfo; updates for any other
    /// ID are dropped.
    /// </summary>
    public ObservableField<int> OurPlayerID = new ObservableField<int>();
    public PlayerInfoMoney OurPlayerInfoMoney = new PlayerInfoMoney();
    public PlayerInformation PlayerInfo = new PlayerInformation();
    public PlayerStatistics PlayerStats = new PlayerStatistics();

    private readonly Cache<int, BasicPlayerInfo> _playerInfoCache = new Cache<int, BasicPlayerInfo>();
    /// <summary>
    /// Holds callbacks waiting for basic info, by player ID, until the batched response dispatches
    /// them.
    /// </summary>
    private RequestCache<int, BasicPlayerInfo> _playerInfoRequestCache = new RequestCache<int, BasicPlayerInfo>();
    private readonly Cache<int, BasicPlayersResults> _playersResultsCache = new Cache<int, BasicPlayersResults>();
    private RequestCache<int, BasicPlayersResults> _playersResultsRequestCache = new RequestCache<int, BasicPlayersResults>();
    /// <summary>
    /// Keyed by Info.ID; a later UpdatePlayersList call for the same ID replaces the entry.
    /// </summary>
    private readonly Cache<int, Player> _players = new Cache<int, Player>();
    private readonly Cache<int, PlayerStatistics> _playersStats = new Cache<int, PlayerStatistics>();

    private PlayerInfoDataFeed _playerInfoDataFeed;
    private PlayersResultsDataFeed _playersResultsDataFeed;

    /// <summary>
    /// Non-null from scheduling until the coroutine resumes at end of frame; while set, further
    /// misses join the pending batch instead of starting another coroutine.
    /// </summary>
    private Coroutine _sendRequestCoroutine;
    private Coroutine _sendResultsRequestCoroutine;

    /// <summary>
    /// Must be called before any basic info or results request reaches its batch coroutine, which
    /// calls these feeds without a null check.
    /// </summary>
    public void Initialize(string xmlHost, int gameNumber)
    {
        _playerInfoDataFeed = new PlayerInfoDataFeed(xmlHost, gameNumber);
        _playersResultsDataFeed = new PlayersResultsDataFeed(xmlHost, gameNumber);
    }

    public void SetPlayerMoney(int id, long money)
    {
        // Besides setting the chips, marks the bankroll data on EFGamePreparation as having its
        // gamechips value.
        if (id == OurPlayerID.Value)
        {
            OurPlayerInfoMoney.Gamechips.Value = money;
            Singleton<EFGamePreparation>.Instance.BankrollEventData.GamechipsReady = true;
        }
    }

    public void SetPlayerInformation(int id, int level, long xp, double progress)
    {
        if (id == OurPlayerID.Value)
        {
            PlayerInfo.Level.Value = level;
            PlayerInfo.XPPoints.Value = xp;
            PlayerInfo.Progress.Value = progress;
        }
    }

    public void UpdatePlayersList(Player player)
    {
        _players.SetValue(player.Info.ID, player);
    }

    public List<string> GetAllNicks()
    {
        return _players.GetValues().ConvertAll(x => x.Info.Nick);
    }

    public Player GetPlayer(int playerId)
    {
        return _players.GetValue(playerId);
    }

    /// <summary>
    /// Returns the cached statistics object for the ID, creating and storing an empty one on first
    /// use, so the result is never null and every caller gets the same instance. With refresh true
    /// and an expired timestamp it sends two requests and pushes the expiry ahead. For example, a
    /// first call at time 1000 sees 0 &lt; 1000, sends both requests and sets 1300. Calls up to and
    /// including 1300 only return the object; the first call after 1300 sends again.
    /// </summary>
    public PlayerStatistics GetPlayerStatistics(int playerId, bool refresh = true)
    {
        var statistics = _playersStats.GetValue(playerId);
        if (statistics == null)
        {
            statistics = new PlayerStatistics();
            _playersStats.SetValue(playerId, statistics);
        }
        if (refresh && statistics.CacheExpireTimestamp < TimeUtils.GetTimestampNow())
        {
            var jsonData = JsonConvert.SerializeObject(new { playerId = playerId });
            Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_player_stats_poker", jsonData);
            // Same player ID plus from_record_holder, sent alongside the stats request under the
            // same expiry.
            jsonData = JsonConvert.SerializeObject(new { playerId = playerId, from_record_holder = true});
            Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("get_mutual_friends_count", jsonData);
            statistics.CacheExpireTimestamp = TimeUtils.GetTimestampNow() + CACHE_TIME;
        }
        return statistics;
    }

    /// <summary>
    /// ID 0 is ignored and its callback never runs. On a miss the callback is queued and runs
    /// later, once a batch response contains the ID; on a hit it runs synchronously before this
    /// method returns. Nothing here removes info entries from the cache.
    /// </summary>
    public void RequestBasicPlayerInfoAsync(int playerId, Action<BasicPlayerInfo> onComplete)
    {
        if (playerId == 0)
        {
            return;
        }

        if (!_playerInfoCache.ContainsKey(playerId))
        {
            _playerInfoRequestCache.AddRequest(playerId, onComplete);
            EnqeueRequestsCoroutine();
            return;
        }

        if (onComplete != null)
        {
            onComplete(_playerInfoCache[playerId]);
        }
    }

    /// <summary>
    /// Same flow as RequestBasicPlayerInfoAsync, except that a cached result is served only once.
    /// After a hit the entry is removed, even when onComplete is null, so the next request for that
    /// ID fetches again.
    /// </summary>
    public void RequestBasicPlayerResultsAsync(int playerId, Action<BasicPlayersResults> onComplete)
    {
        if (playerId == 0)
        {
            return;
        }

        if (!_playersResultsCache.ContainsKey(playerId))
        {
            _playersResultsRequestCache.AddRequest(playerId, onComplete);
            EnqeueResultsRequestsCoroutine();
            return;
        }


        if (onComplete != null)
        {
            onComplete(_playersResultsCache[playerId]);
        }
        _playersResultsCache.RemoveValue(playerId);
    }

    private void EnqeueResultsRequestsCoroutine()
    {
        if (_sendResultsRequestCoroutine == null)
        {
            _sendResultsRequestCoroutine = StartCoroutine(SendResultsRequestsCoroutine());
        }
    }

    /// <summary>
    /// Waiting for the end of frame lets every request made during this frame join one feed call.
    /// The handle is cleared first so that any request made after this point schedules a new
    /// coroutine.
    /// </summary>
    private IEnumerator SendResultsRequestsCoroutine()
    {
        yield return new WaitForEndOfFrame();
        _sendResultsRequestCoroutine = null;
        List<int> playerIds = _playersResultsRequestCache.GetRequestsToSend();
        // Nothing queued, so no feed call is made.
        if (playerIds.Count == 0)
        {
            yield break;
        }

        _playersResultsRequestCache.ClearRequests();

        // Callbacks are dispatched only for PlayerIDs present in the response; an ID the feed
        // omits gets no callback from this batch.
        _playersResultsDataFeed.RequestFeedDataAsync(playerIds,
            playersResultsList =>
                {
                    foreach (var playersResults in playersResultsList)
                    {
                        // Cached before dispatch; the entry then serves the next
                        // RequestBasicPlayerResultsAsync hit once and is removed there.
                        _playersResultsCache[playersResults.PlayerID] = playersResults;
                        _playersResultsRequestCache.DispatchRequest(playersResults.PlayerID, playersResults);
                    }
                });
    }

    private void EnqeueRequestsCoroutine()
    {
        if (_sendRequestCoroutine == null)
        {
            _sendRequestCoroutine = StartCoroutine(SendRequestsCoroutine());
        }
    }

    /// <summary>
    /// Same batching steps as SendResultsRequestsCoroutine, applied to basic player info.
    /// </summary>
    private IEnumerator SendRequestsCoroutine()
    {
        yield return new WaitForEndOfFrame();
        _sendRequestCoroutine = null;
        List<int> playerIds = _playerInfoRequestCache.GetRequestsToSend();
        if (playerIds.Count == 0)
        {
            yield break;
        }

        _playerInfoRequestCache.ClearRequests();

        _playerInfoDataFeed.RequestFeedDataAsync(playerIds,
            playerInfoList =>
            {
                foreach (var playerInfo in playerInfoList)
                {
                    // Info entries are overwritten by ID and kept, so later requests for that ID
                    // are answered from the cache.
                    _playerInfoCache[playerInfo.PlayerID] = playerInfo;
                    _playerInfoRequestCache.DispatchRequest(playerInfo.PlayerID, playerInfo);
                }
            });
    }
}

/// <summary>
/// Stores per-game-type, per-tournament and per-arena statistics plus observable totals. Setters
/// replace a whole entry, ignore null and raise the matching change event. Getters return a new
/// empty object for a missing key without storing it, so edits made to that object are not kept.
/// </summary>
public class PlayerStatistics
{
    public class GameStatistics
    {
        public int HandsPlayed;
        public int GamesVPIPBeforeFlop;
        public int GamesRaisedPreflop;
        public int TotalBets;
        public int TotalCalls;
        public int GamesCBetFired;
        public int GamesCBetFireOpportunity;
        public int GamesShowdown;
        public int GamesShowdownWon;
        public int GamesWonWithoutShowdown;
    }

    public class JackpotArenaStatistics
    {
        public int ArenaPlayed;
        public int ArenaWon;
        public long BiggestPrize;
        public int EliminationsPlayed;
        public int EliminationWon;
        public long TotalMoneyWon;
    }

    public Action<GameType, GameStatistics> OnSessionGameTypeStaticticsChanged;
    public Action<GameType, GameStatistics> OnLifetimeGameTypeStaticticsChanged;
    public Action<int, GameStatistics> OnSessionTournamentStaticticsChanged;

    /// <summary>
    /// Compared by PlayerManager.GetPlayerStatistics; the default 0 counts as expired for any
    /// positive current timestamp, so the first refresh sends requests.
    /// </summary>
    public long CacheExpireTimestamp;
    public ObservableField<long> CashGamesMoneyWon = new ObservableField<long>();
    public ObservableField<long> CashGamesBiggestPotWon = new ObservableField<long>();
    public ObservableField<int> CashGamesPlayed = new ObservableField<int>();
    public Dictionary<int, int> CashGamesPlayedMap = new Dictionary<int, int>();
    public ObservableField<int> CashGamesBiggestStakeBB = new ObservableField<int>();
    public ObservableField<long> BiggestBankroll = new ObservableField<long>();
    public ObservableField<int> BuddiesCount = new ObservableField<int>();
    public ObservableField<int> MutualBuddiesCount = new ObservableField<int>();

    private Dictionary<GameType, GameStatistics> _sessionGameTypeStatisticsMap = new Dictionary<GameType, GameStatistics>();
    private Dictionary<GameType, GameStatistics> _lifetimeGameTypeStatisticsMap = new Dictionary<GameType, GameStatistics>();
    private Dictionary<int, GameStatistics> _sessionTournamentStatisticsMap = new Dictionary<int, GameStatistics>();
    private Dictionary<string, JackpotArenaStatistics> _jackpotArenaStatistics = new Dictionary<string, JackpotArenaStatistics>();

    public GameStatistics GetSessionGameTypeStatistics(GameType gameType)
    {
        return (_sessionGameTypeStatisticsMap.ContainsKey(gameType)) ? _sessionGameTypeStatisticsMap[gameType] : new GameStatistics();
    }

    public GameStatistics GetLifetimeGameTypeStatistics(GameType gameType)
    {
        return (_lifetimeGameTypeStatisticsMap.ContainsKey(gameType)) ? _lifetimeGameTypeStatisticsMap[gameType] : new GameStatistics();
    }

    public GameStatistics GetSessionTournamentStatistics(int tournamentId)
    {
        return (_sessionTournamentStatisticsMap.ContainsKey(tournamentId)) ? _sessionTournamentStatisticsMap[tournamentId] : new GameStatistics();
    }

    public JackpotArenaStatistics GetJackpotArenaStatistics(string arenaType)
    {
        return (_jackpotArenaStatistics.ContainsKey(arenaType)) ? _jackpotArenaStatistics[arenaType] : new JackpotArenaStatistics();
    }

    /// <summary>
    /// The Add and indexer branches both amount to insert-or-replace. The event fires on every
    /// non-null set, even when the same object is set again.
    /// </summary>
    public void SetSessionGameTypeStatistics(GameType gameType, GameStatistics gameStatistics)
    {
        if (gameStatistics != null)
        {
            if (!_sessionGameTypeStatisticsMap.ContainsKey(gameType))
            {
                _sessionGameTypeStatisticsMap.Add(gameType, gameStatistics);
            }
            else
            {
                _sessionGameTypeStatisticsMap[gameType] = gameStatistics;
            }

            if (OnSessionGameTypeStaticticsChanged != null)
            {
                OnSessionGameTypeStaticticsChanged(gameType, gameStatistics);
            }
        }
    }

    public void SetLifetimeGameTypeStatistics(GameType gameType, GameStatistics gameStatistics)
    {
        if (gameStatistics != null)
        {
            if (!_lifetimeGameTypeStatisticsMap.ContainsKey(gameType))
            {
                _lifetimeGameTypeStatisticsMap.Add(gameType, gameStatistics);
            }
            else
            {
                _lifetimeGameTypeStatisticsMap[gameType] = gameStatistics;
            }

            if (OnLifetimeGameTypeStaticticsChanged != null)
            {
                OnLifetimeGameTypeStaticticsChanged(gameType, gameStatistics);
            }
        }
    }

    public void SetSessionTournamentStatistics(int tournamentId, GameStatistics gameStatistics)
    {
        if (gameStatistics != null)
        {
            if (!_sessionTournamentStatisticsMap.ContainsKey(tournamentId))
            {
                _sessionTournamentStatisticsMap.Add(tournamentId, gameStatistics);
            }
            else
            {
                _sessionTournamentStatisticsMap[tournamentId] = gameStatistics;
            }

            if (OnSessionTournamentStaticticsChanged != null)
            {
                OnSessionTournamentStaticticsChanged(tournamentId, gameStatistics);
            }
        }
    }

    public void SetJackpotArenaStatistics(string arenaType, JackpotArenaStatistics jackpotArenStatistics)
    {
        // Unlike the other setters, this one raises no change event, so listeners must read arena
        // statistics again themselves.
        if (jackpotArenStatistics != null)
        {
            if (!_jackpotArenaStatistics.ContainsKey(arenaType))
            {
                _jackpotArenaStatistics.Add(arenaType, jackpotArenStatistics);
            }
            else
            {
                _jackpotArenaStatistics[arenaType] = jackpotArenStatistics;
            }
        }
    }
}

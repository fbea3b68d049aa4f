using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Models.Config.Cash_Grind;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ServicesTests : IDisposable
{
    public ServicesTests()
    {
        EngineLoop.UnloadScene();
        AppLifeCycle.IsAppClosed = false;
    }

    public void Dispose() => EngineLoop.UnloadScene();

    private sealed class SentFrames : DataStream
    {
        public readonly List<string> Frames = new List<string>();
        public override IEnumerator Connect(float timeout) { yield break; }
        public override void Close() { }
        public override void Send(byte[] buffer) => Frames.Add(Encoding.UTF8.GetString(buffer));
        public override byte[] Receive() => null;
    }

    // The lobby connection of the (internal) ConnectionManager, sending into a list.
    private static SentFrames LobbyFrames()
    {
        var frames = new SentFrames();
        var lobby = new VirtualLobbyConnection(new ConnectionConfig(), "localhost", new List<ushort>());
        typeof(Connection).GetField("_dataStream", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lobby, frames);
        Type manager = typeof(TableManager).Assembly.GetType("ConnectionManager");
        manager.GetField("VirtualLobbyConnection").SetValue(manager.BaseType.GetProperty("Instance").GetValue(null), lobby);
        return frames;
    }

    private static void Tournament(int id, string name, TournamentModeType mode, long start = 0, uint fee = 0, int signed = 0,
        TournamentStatusType status = TournamentStatusType.SIGNUP, TournamentFlagType flag = TournamentFlagType.NONE)
    {
        var config = new TournamentConfig
        {
            TournamentID = id, Name = name, Mode = mode, Status = status, TournamentStart = start,
            EntryFee = fee, PlayersSigned = signed, PlayersMax = 6, Flags = new BitArray32(),
        };
        config.Flags[(int)flag] = flag != TournamentFlagType.NONE;
        TournamentsManager.Instance.UpdateFromTournamentConfig(config);
    }

    private static void Lobby()
    {
        long now = TimeUtils.GetTimestampNow();
        Tournament(1, "beta", TournamentModeType.SITANDGO, signed: 2);
        Tournament(2, "Alpha", TournamentModeType.SITANDGO, signed: 5);
        Tournament(3, "Arena", TournamentModeType.SITANDGO, flag: TournamentFlagType.JACKPOT_ARENA);
        Tournament(4, "Zeta", TournamentModeType.EVENT, now + 7200, flag: TournamentFlagType.PROMOTED_TOURNAMENT);
        Tournament(5, "Eta", TournamentModeType.EVENT, now + 100, fee: 50);
        Tournament(6, "Theta", TournamentModeType.EVENT, 100, fee: 20);
        Tournament(7, "Closed", TournamentModeType.EVENT, status: TournamentStatusType.NONE);
        Tournament(8, "Omega", TournamentModeType.EVENT, now + 3600, flag: TournamentFlagType.SPECIAL_TOURNAMENT);
    }

    [Theory]
    [InlineData(TournamentsFilterType.SIT_AND_GO, "Alpha,beta")]
    [InlineData(TournamentsFilterType.EVENTS, "Zeta,Omega,Theta,Eta")]
    [InlineData(TournamentsFilterType.NONE, "Zeta,Omega,Alpha,Arena,beta,Eta,Theta")]
    public void TournamentListFiltersAndPutsPromotedThenSpecialFirst(TournamentsFilterType filter, string names)
    {
        Lobby();
        Assert.Equal(names, string.Join(",", TournamentsViewUtilities.GetTournaments(filter).Select(x => x.Name)));
    }

    [Fact]
    public void TournamentCardsFillWithFutureEventsThenFullestSitAndGos()
    {
        Lobby();
        Assert.Equal("Zeta,Omega,Eta,Alpha", string.Join(",", TournamentsViewUtilities.GetPromotedOrSpecialTournaments(4).Select(x => x.Name)));
    }

    // Places 1: 1000 chips and a ticket (the value is the target tournament's id); 2-3: 500 chips; 4-6: 10 VIP points.
    [Theory]
    [InlineData(TournamentPrizeType.ETP_GAME_CHIPS, 2000)]
    [InlineData(TournamentPrizeType.ETP_BUYIN, 1)]
    [InlineData(TournamentPrizeType.ETP_VIP, 30)]
    [InlineData(TournamentPrizeType.ETP_MEDAL_GOLD, 0)]
    public void PrizeSumCountsEveryPaidPlace(TournamentPrizeType type, long sum)
    {
        Lobby();
        TournamentsManager.Instance.UpdateFromTournamentPokerConfig(new TournamentPokerConfig
        {
            TournamentID = 4,
            PrizesList = new[]
            {
                new TournamentPayoutLine { MinPlace = 1, MaxPlace = 1, PrizeType = new[] { TournamentPrizeType.ETP_GAME_CHIPS, TournamentPrizeType.ETP_BUYIN }, PrizeValue = new[] { 1000L, 77L } },
                new TournamentPayoutLine { MinPlace = 2, MaxPlace = 3, PrizeType = new[] { TournamentPrizeType.ETP_GAME_CHIPS }, PrizeValue = new[] { 500L } },
                new TournamentPayoutLine { MinPlace = 4, MaxPlace = 6, PrizeType = new[] { TournamentPrizeType.ETP_VIP }, PrizeValue = new[] { 10L } },
            },
        });

        TournamentsViewListItemModel zeta = TournamentsViewUtilities.GetTournaments(TournamentsFilterType.EVENTS).First(x => x.Name == "Zeta");
        Assert.Equal(sum, zeta.GetPrizeSum(type));
    }
    [Theory]
    [InlineData(999L, "999")]
    [InlineData(1500L, "1.5K")]
    [InlineData(1999999L, "1.9M")]
    [InlineData(2000000000L, "2B")]
    [InlineData(-1500L, "-1.5K")]
    public void MoneyShortUsesUnitsAndTruncates(long value, string expected)
    {
        Assert.Equal(expected, Utilities.FormatMoneyShort(value));
    }

    [Fact]
    public void MoneyShortWrapsOnlyTheUnit()
    {
        Assert.Equal("1.5<b>K</b>", Utilities.FormatMoneyShort(1500, "<b>", "</b>"));
        Assert.Equal("15", Utilities.FormatMoneyShort(15, "<b>", "</b>"));
    }

    [Fact]
    public void MoneyDelimiterGroupsThousands()
    {
        Assert.Equal("1,234,567", 1234567L.FormatMoneyDelimiter());
        Assert.Equal("-1,000", Utilities.FormatMoneyDelimiter(-1000, "undefined"));
    }

    [Theory]
    [InlineData(1, 3, "33%")]
    [InlineData(1, 0, "-")]
    public void PercentOfHands(int part, int total, string expected)
    {
        Assert.Equal(expected, Utilities.FormatPercent(part, total));
    }

    [Theory]
    [InlineData(TournamentPrizeType.ETP_GAME_CHIPS, true)]
    [InlineData(TournamentPrizeType.ETP_BUYIN, true)]
    [InlineData(TournamentPrizeType.ETP_VIP_POINTS, true)]
    [InlineData(TournamentPrizeType.ETP_MEDAL_GOLD, false)]
    [InlineData(TournamentPrizeType.ETP_REAL_MONEY, false)]
    public void OnlyDisplayablePrizesCount(TournamentPrizeType type, bool correct)
    {
        Assert.Equal(correct, Utilities.IsCorrectPrize(type));
    }

    [Fact]
    public void PlayerLevelDoublesItsThreshold()
    {
        Assert.Equal(1, Utilities.CalculatePlayerLevel(99, 0, 0));
        Assert.Equal(2, Utilities.CalculatePlayerLevel(100, 0, 0));
        Assert.Equal(0.5, Utilities.CalculateNextLevelProgress(200, 0, 0), 3);
        Assert.Equal(3, Utilities.CalculatePlayerLevel(0, 200000, 100000));
    }

    private static CashGrind Grind(string json) => JsonConvert.DeserializeObject<CashGrind>(json);

    private const string GRIND =
        "{\"collection\":[{\"claimed\":true,\"levels_count\":3},{\"claimed\":false,\"levels_count\":3}]," +
        "\"milestone\":[{\"claimed\":true,\"points\":50,\"points_required\":50},{\"claimed\":false,\"points\":60,\"points_required\":60}," +
        "{\"claimed\":false,\"points\":30,\"points_required\":120,\"prizes\":[{\"type\":\"gc\",\"value\":5000}]}],\"points_per_stake\":[1,2]}";

    [Fact]
    public void CashGrindProgressFollowsFirstUnfinishedLevel()
    {
        CashGrind grind = Grind(GRIND);

        Assert.Equal(1, grind.GetCurrentMilestone());
        Assert.Equal(2, grind.GetCurrentLevel());
        Assert.Equal(0.25f, grind.GetCurrentLevelProgress());
        Assert.Equal(5000, grind.milestone[2].prizes[0].value);
    }

    [Fact]
    public void CashGrindClaimTargetsFirstUnclaimedLevelOfCurrentMilestoneOnly()
    {
        CashGrind grind = Grind(GRIND);

        Assert.Equal(1, grind.GetFirstNotClaimedLevelIndex(1));
        Assert.Equal(-1, grind.GetFirstNotClaimedLevelIndex(0));
    }

    [Fact]
    public void CashGrindAllDoneStaysOnLastWithFullProgress()
    {
        CashGrind grind = Grind("{\"collection\":[{\"claimed\":true},{\"claimed\":true}]," +
            "\"milestone\":[{\"claimed\":true,\"points\":10,\"points_required\":10},{\"claimed\":true,\"points\":0,\"points_required\":0}]}");

        Assert.Equal(1, grind.GetCurrentMilestone());
        Assert.Equal(1, grind.GetCurrentLevel());
        Assert.Equal(1f, grind.GetCurrentLevelProgress());
        Assert.Equal(-1, grind.GetFirstNotClaimedLevelIndex(1));
    }

    [Fact]
    public void GrindClaimIsRequestedAndTheServersAnswerReportsTheClaim()
    {
        SentFrames lobby = LobbyFrames();
        GrindManager grind = GrindManager.Instance;
        grind.UpdateCashGrind(Grind(GRIND));
        var claimed = new List<int>();
        grind.OnCashGrindLevelClaimChanged += claimed.Add;

        grind.ClaimCashGrindLevel(1);
        grind.UpdateCashGrind(Grind(GRIND.Replace("{\"claimed\":false,\"points\":60", "{\"claimed\":true,\"points\":60")));

        Assert.Contains("cash_grind_request", lobby.Frames.Last());
        Assert.Contains("{\"action\":\"claim_level\",\"level\":1}", lobby.Frames.Last());
        Assert.Equal(new[] { 1 }, claimed);
        Assert.Equal(2, grind.CashGrind.GetFirstNotClaimedLevelIndex(1));
    }

    [Theory]
    [InlineData(100, false, 100f / 120)]
    [InlineData(130, true, 1f)]
    public void GrindStatusFromATableAddsPointsAndTellsALevelUp(long points, bool levelUp, float progress)
    {
        LobbyFrames();
        GrindManager grind = GrindManager.Instance;
        grind.UpdateCashGrind(Grind(GRIND));
        bool? reported = null;
        grind.OnCashGrindPointsAdded += (gid, status, up) => reported = up;

        grind.UpdateCashGrindStatus("G1", new CashGrindStatus { level_points = new List<long> { 50, 60, points }, points_per_stake = new List<long> { 3, 4 } });

        Assert.Equal(levelUp, reported);
        Assert.Equal(progress, grind.CashGrind.GetCurrentLevelProgress(), 3);
        Assert.Equal(new List<long> { 3, 4 }, grind.CashGrind.points_per_stake);
    }

    [Fact]
    public void AbTestGroupsAreParsedKeptOverABadPayloadAndRestoredAtStart()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "abtest-" + Guid.NewGuid()));
        PlayerPrefs.Reload();

        ABTestsMessageHandler.Execute(null, "abtests", "{\"new_lobby\":\"B\",\"bonus\":2,\"off\":null}");
        ABTestsMessageHandler.Execute(null, "abtests", "not json");
        Assert.Equal(("B", "2", null), (ABTestManager.Instance.GetGroup("new_lobby"), ABTestManager.Instance.GetGroup("bonus"), ABTestManager.Instance.GetGroup("off")));

        EngineLoop.UnloadScene();
        AppLifeCycle.IsAppClosed = false;
        PlayerPrefs.Reload();
        ABTestManager.Instance.Initialize();
        Assert.Equal("B", ABTestManager.Instance.GetGroup("new_lobby"));
        Assert.Null(ABTestManager.Instance.GetGroup("missing"));
    }
}

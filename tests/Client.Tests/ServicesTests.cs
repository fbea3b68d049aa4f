/*
 * Unit tests for the tournament list, prize sums and the cash grind, run with no server.
 * Tournament and Lobby feed configs into the TournamentsManager singleton, which
 * TournamentsViewUtilities then filters and orders. LobbyFrames points the connection manager's
 * lobby connection at an in-memory stream, so requests from GrindManager can be read back as text.
 * The grind tests load a fixed JSON state through Newtonsoft, apply a claim or a table status, and
 * check the events raised and the derived progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Models.Config.Cash_Grind;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance and calls Dispose for every test, so UnloadScene runs before and
/// after each one, and IsAppClosed is cleared first.
/// </summary>
public class ServicesTests : IDisposable
{
    public ServicesTests()
    {
        EngineLoop.UnloadScene();
        AppLifeCycle.IsAppClosed = false;
    }

    public void Dispose() => EngineLoop.UnloadScene();

    /// <summary>
    /// A DataStream that connects to nothing: Connect is a coroutine that ends on its first step,
    /// and Send decodes each buffer as UTF-8 into Frames so assertions can search the sent text.
    /// </summary>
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
        // Reflection swaps in the private stream that Connection sends through. If a type, field
        // or property named here is not found, the lookup returns null and the next call throws,
        // failing the test at setup.
        typeof(Connection).GetField("_dataStream", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lobby, frames);
        Type manager = typeof(TableManager).Assembly.GetType("ConnectionManager");
        // The singleton comes from the static Instance property on the manager's base type, and
        // its lobby connection becomes the new one, so its sent frames land in the returned list.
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
        // At most one flag bit is set; for NONE the line writes false at NONE's own index.
        config.Flags[(int)flag] = flag != TournamentFlagType.NONE;
        TournamentsManager.Instance.UpdateFromTournamentConfig(config);
    }

    /// <summary>
    /// Eight tournaments: sit-and-gos with 2, 5 and 0 players signed, the last a jackpot arena.
    /// Events start 7200, 100 and 3600 past now, or at the fixed early time 100. One event has
    /// status NONE.
    /// </summary>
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
        // Where they appear, Zeta (promoted) comes first and Omega (special) second. Closed
        // appears in no list, and Arena appears only in the unfiltered one.
        Lobby();
        Assert.Equal(names, string.Join(",", TournamentsViewUtilities.GetTournaments(filter).Select(x => x.Name)));
    }

    [Fact]
    public void TournamentCardsFillWithFutureEventsThenFullestSitAndGos()
    {
        Lobby();
        // With a limit of four, Zeta and Omega lead, then Eta, the only other event still ahead of
        // now (Theta started at 100 and Closed has status NONE). Alpha comes last, its 5 signed
        // players ahead of beta's 2 and Arena's 0.
        Assert.Equal("Zeta,Omega,Eta,Alpha", string.Join(",", TournamentsViewUtilities.GetPromotedOrSpecialTournaments(4).Select(x => x.Name)));
    }

    // Places 1: 1000 chips and a ticket (the value is the target tournament's id); 2-3: 500 chips; 4-6: 10 VIP points.
    [Theory]
    [InlineData(TournamentPrizeType.ETP_GAME_CHIPS, 2000)]
    [InlineData(TournamentPrizeType.ETP_BUYIN, 1)]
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
        // For chips, 1000 for place 1 plus 500 for each of places 2 and 3 gives 2000. The ticket
        // counts its one paid place rather than its value 77, giving 1. VIP points enter neither
        // sum.
        Assert.Equal(sum, zeta.GetPrizeSum(type));
    }

    private static CashGrind Grind(string json) => JsonConvert.DeserializeObject<CashGrind>(json);

    /// <summary>
    /// Level 0 is claimed at 50 of 50, level 1 is unclaimed at 60 of 60, and level 2 holds 30 of
    /// 120 points with a chips prize.
    /// </summary>
    private const string GRIND =
        "{\"collection\":[{\"claimed\":true,\"levels_count\":3},{\"claimed\":false,\"levels_count\":3}]," +
        "\"milestone\":[{\"claimed\":true,\"points\":50,\"points_required\":50},{\"claimed\":false,\"points\":60,\"points_required\":60}," +
        "{\"claimed\":false,\"points\":30,\"points_required\":120,\"prizes\":[{\"type\":\"gc\",\"value\":5000}]}],\"points_per_stake\":[1,2]}";

    [Fact]
    public void GrindClaimIsRequestedAndTheServersAnswerReportsTheClaim()
    {
        SentFrames lobby = LobbyFrames();
        GrindManager grind = GrindManager.Instance;
        grind.UpdateCashGrind(Grind(GRIND));
        var claimed = new List<int>();
        grind.OnCashGrindLevelClaimChanged += claimed.Add;

        grind.ClaimCashGrindLevel(1);
        // This update plays the server's answer: the same JSON with level 1 marked claimed.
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
        // reported stays null unless the event fires, and null never equals false or true, so both
        // cases require the event.
        grind.OnCashGrindPointsAdded += (gid, status, up) => reported = up;

        grind.UpdateCashGrindStatus("G1", new CashGrindStatus { level_points = new List<long> { 50, 60, points }, points_per_stake = new List<long> { 3, 4 } });

        Assert.Equal(levelUp, reported);
        // Level 2 needs 120 points. A value of 100 gives 100/120, about 0.833, with no level-up,
        // while 130 gives 1 and a level-up. Progress is compared to three decimal places.
        Assert.Equal(progress, grind.CashGrind.GetCurrentLevelProgress(), 3);
        Assert.Equal(new List<long> { 3, 4 }, grind.CashGrind.points_per_stake);
    }
}

using Models.Config.Cash_Grind;
using Newtonsoft.Json;
using Xunit;

public class ServicesTests
{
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
}

using System;
using System.Linq;
using Xunit;

public class TableRulesTests
{
    private static HandRank Rank(string cards) => CardUtilities.CalculateWinCards(new CardSet(cards));

    [Theory]
    [InlineData("Ah Kh Qh Jh Th", HandRankType.ROYAL_STRAIGHT_FLUSH, "Royal flush")]
    [InlineData("9s 8s 7s 6s 5s", HandRankType.STRAIGHT_FLUSH, "Straight flush, Nine high")]
    [InlineData("Qc Qd Qh Qs 2c", HandRankType.FOUR_OF_A_KIND, "Four of a kind, Queens")]
    [InlineData("5c Kd 5h Ks Kc", HandRankType.FULL_HOUSE, "Full house, Kings full of Fives")]
    [InlineData("2d 9d Jd 4d Ad", HandRankType.FLUSH, "Flush, Ace high")]
    [InlineData("6c 7d 8h 9s Tc", HandRankType.STRAIGHT, "Straight, Ten high")]
    [InlineData("Ac 2d 3h 4s 5c", HandRankType.STRAIGHT, "Straight, Five high")]
    [InlineData("7c 7d 7h Ks 2c", HandRankType.THREE_OF_A_KIND, "Three of a kind, Sevens")]
    [InlineData("5c Kd 5h Ks 2c", HandRankType.TWO_PAIRS, "Two pairs, Kings and Fives")]
    [InlineData("Jc Jd 5h 3s 2c", HandRankType.ONE_PAIR, "Pair of Jacks")]
    [InlineData("Ac Qd 9h 5s 3c", HandRankType.HIGH_CARD, "High card, Ace")]
    public void EachHandClassIsRecognisedAndNamed(string cards, HandRankType type, string message)
    {
        Assert.Equal(type, Rank(cards).HandRankType);
        Assert.Equal(message, CardUtilities.GetHandRankCardMessage(new CardSet(cards)));
    }

    [Theory]
    [InlineData("Kc Kd 9h 5s 3c", "Kh Ks 9d 5c 2c", 1)]   // pair kicker
    [InlineData("Kc Kd 5h 5s Ac", "Kh Ks 5d 5c Qc", 1)]   // two pairs kicker
    [InlineData("Qc Qd 5h 5s Ac", "Jh Js Td Tc Ac", 1)]   // higher top pair wins
    [InlineData("2c 2d 2h As Ac", "3c 3d 3h 4s 4c", -1)]  // full house: trips decide
    [InlineData("Ac 2d 3h 4s 5c", "2c 3d 4h 5s 6c", -1)]  // the wheel is the lowest straight
    [InlineData("Ad Jd 9d 5d 3d", "Ah Jh 9h 5h 2h", 1)]   // flush: fifth card
    [InlineData("Ac Kd 9h 5s 3c", "Ad Kh 9s 5c 3d", 0)]   // suits never break ties
    [InlineData("2c 3d 4h 5s 7c", "Ac Ad Kh Qs Jc", -1)]  // class before cards
    public void TiesAndKickers(string a, string b, int expected)
    {
        Assert.Equal(expected, Rank(a).CompareTo(Rank(b)));
        Assert.Equal(-expected, Rank(b).CompareTo(Rank(a)));
    }

    [Fact]
    public void BestFiveOfSevenAsTheHandStrengthMeterTakesIt()
    {
        var combinations = CardUtilities.Combinations(new CardSet("Ah 7h 2h Kh 9c 9d 4h"), 0, 5);
        HandRank best = combinations.Select(CardUtilities.CalculateWinCards).Aggregate((x, y) => x.CompareTo(y) >= 0 ? x : y);

        Assert.Equal(21, combinations.Select(c => string.Concat(c)).Distinct().Count());
        Assert.Equal(HandRankType.FLUSH, best.HandRankType);
        Assert.Equal("Ah,Kh,7h,4h,2h", string.Join(",", best.HandRankCards));
    }

    [Theory]
    [InlineData("Ah Kd 5c", "Ah,Kd,5c")]
    [InlineData("AhKd5c", "Ah,Kd,5c")]
    [InlineData("10s, 2C", "Ts,2c")]
    [InlineData("XX XX", "XX,XX")]
    [InlineData("", "")]
    public void CardSetFromHandHistoryText(string text, string expected)
    {
        Assert.Equal(expected, string.Join(",", new CardSet(text)));
    }

    [Theory]
    [InlineData("Ah K")]
    [InlineData("Zh")]
    [InlineData("Ak")]
    public void CardSetRejectsBadText(string text)
    {
        Assert.Throws<FormatException>(() => new CardSet(text));
    }

    [Theory]
    [InlineData(0, "2c")]
    [InlineData(12, "Ac")]
    [InlineData(13, "2d")]
    [InlineData(51, "As")]
    [InlineData(52, "XX")]
    [InlineData(-1, "XX")]
    public void CardFromServerId(int id, string expected)
    {
        Assert.Equal(expected, new Card(id).ToString());
    }

    [Fact]
    public void HandHistoryParsesAHand()
    {
        HandHistory hand = new HandHistory();
        hand.Deserialize("<hand id=\"77\" seats=\"6\" game=\"3001\" betting=\"PL\" flags=\"t\" stakes=\"5/10\" button=\"3\"/>");
        Assert.Equal(("77", GameType.POKER_OMAHA, BettingType.POT_LIMIT, true, 5L, 10L, 3),
            (hand.ID, hand.GameType, hand.BettingType, hand.Tournament, hand.SmallBlind, hand.BigBlind, hand.DealerButton));

        var setup = (SetupElement)HandHistoryElement.Parse("<setup seat=\"1\" nick=\"Ann\" amount=\"1000\"/>");
        Assert.Equal((0, "Ann", 1000L), (setup.Seat, setup.Nick, setup.Amount));

        var allIn = (GameActionElement)HandHistoryElement.Parse("<actiongame seat=\"2\" action=\"RAISE\" amount=\"990\" flags=\"a\"/>");
        Assert.Equal((1, GameActionType.RAISE, 990L, "a"), (allIn.Seat, allIn.GameActionType, allIn.Amount, allIn.Flags));

        var flop = (RoundElement)HandHistoryElement.Parse("<round name=\"FLOP\" cards=\"Ah Kd 5c\"/>");
        Assert.Equal((RoundType.FLOP, "Ah,Kd,5c"), (flop.RoundType, string.Join(",", flop.Cards)));

        var cards = (CardsElement)HandHistoryElement.Parse("<cards seat=\"2\" action=\"SHOW\" faceup=\"Qs Qh\"/>");
        Assert.Equal((1, CardsActionType.SHOW, "Qs,Qh"), (cards.Seat, cards.CardsActionType, string.Join(",", cards.FaceUp)));

        var win = (WinElement)HandHistoryElement.Parse("<win seat=\"2\" amount=\"2000\" pot=\"0\" part=\"FULL\" handrank=\"Qs Qh Ah Kd 5c\"/>");
        Assert.Equal((1, 2000L, "Pair of Queens"), (win.Seat, win.Amount, CardUtilities.GetHandRankCardMessage(win.HandRank)));

        var cancel = (InfoElement)HandHistoryElement.Parse("<info action=\"CANCEL_HAND\"/>");
        Assert.Equal(InfoActionType.CANCEL_HAND, cancel.InfoActionType);
        Assert.Null(HandHistoryElement.Parse("<unknown/>"));
    }
}

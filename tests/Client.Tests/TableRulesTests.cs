/*
 * Drives one GameTableLogic directly with server message objects and checks what it writes into
 * the table models or sends back. The constructor wires a TableConnection whose data stream is
 * swapped for SentFrames, registers it with the connection manager, opens the table and feeds it
 * config, seat details and a hand header. Each test therefore starts with the hero in seat 2 and
 * an opponent in seat 4. Tests then push PokerBoardData, GameInterfaceStatus or hand-history text
 * and read results from GameTableModel or the captured frames. The last tests check hand ranking
 * and hand-history parsing on their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Messages;
using UnityEngine;
using Xunit;

public class TableRulesTests : IDisposable
{
    private const string GID = "G1";
    private const int HERO = 7, HERO_SEAT = 2, OTHER_SEAT = 4;

    /// <summary>
    /// Records each outgoing frame in place of a socket write; Connect finishes at once and Receive
    /// yields nothing, so only what the table sends is observed.
    /// </summary>
    private sealed class SentFrames : DataStream
    {
        public readonly List<byte[]> Frames = new List<byte[]>();
        public override IEnumerator Connect(float timeout) { yield break; }
        public override void Close() { }
        public override void Send(byte[] buffer) => Frames.Add(buffer);
        public override byte[] Receive() => null;
    }

    private readonly SentFrames _sent = new SentFrames();
    private readonly GameTableLogic _table;
    private readonly GameTableModel _model;

    // A 6-seat 5/10 hold'em table as the table messages build it: the hero in seat 2, an opponent in seat 4.
    public TableRulesTests()
    {
        AppLifeCycle.IsAppClosed = false;
        // Our player ID is set to HERO, the ID the seat details below place in seat 2.
        PlayerManager.Instance.OurPlayerID.Value = HERO;
        var connection = new TableConnection(new ConnectionConfig(), (TableConfig)null, "localhost", new List<ushort>());
        // The private stream field is replaced by reflection so every Send lands in _sent.
        typeof(Connection).GetField("_dataStream", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, _sent);
        TableConnections().Add(connection);
        TableManager.Instance.OpenGameTable(connection, 1, GID);
        _table = connection.GameTableLogic;
        _model = TableManager.Instance.GameTablesModel.TablesWaitingToOpen.Find(x => x.TableGID.Value == GID);

        var config = new TableConfig { PlayerStructurePlayers = 6, MoneyStructureSb = 5, MoneyStructureLb = 10 };
        config.Server.GID = GID;
        config.Server.TableID = 1;
        _table.UpdateFromTableConfig(config);
        var details = new TableConfigServerDetails();
        details.Players[HERO_SEAT] = new PlayerInfoMini { ID = HERO, Nick = "Hero" };
        details.Players[OTHER_SEAT] = new PlayerInfoMini { ID = 9, Nick = "Bob" };
        _table.UpdateFromTableConfigServerDetails(details);
        // Opens hand 77 at the config's 5/10 stakes before any test sends board data or win lines.
        History("<hand id=\"77\" seats=\"6\" game=\"3000\" betting=\"NL\" stakes=\"5/10\" button=\"3\"/>");
    }

    public void Dispose()
    {
        // The connection list and the scene are shared statics, so leaving them would leak this
        // table into the next test.
        TableConnections().Clear();
        EngineLoop.UnloadScene();
    }

    // ConnectionManager is internal to the client.
    private static List<TableConnection> TableConnections()
    {
        // Reached by name through reflection because the type is internal; its static Instance
        // comes from the base type.
        Type manager = typeof(TableManager).Assembly.GetType("ConnectionManager");
        object instance = manager.BaseType.GetProperty("Instance").GetValue(null);
        return (List<TableConnection>)manager.GetField("TableConnections").GetValue(instance);
    }

    private void History(string text) => _table.UpdateFromHandHistoryElement(new PokerHandHistoryElement { Text = text });

    private static CardsLine32 Line(string cards)
    {
        var line = new CardsLine32();
        foreach (Card card in new CardSet(cards))
        {
            // Encodes a card as suit × 13 + rank, one integer per card in the order CardSet yields
            // them.
            line.Cards.Add((int)card.Suit * 13 + (int)card.Rank);
        }
        return line;
    }

    private static PokerBoardData Board(string hero = "", string community = "")
    {
        var board = new PokerBoardData { CommunityCards = Line(community), AnswerCategory = PokerAnswerCategory.NONE };
        for (int i = 0; i < board.PlayerCards.Length; i++)
        {
            board.PlayerCards[i] = Line(i == HERO_SEAT ? hero : "");
        }
        return board;
    }

    private string BestRank(string hole, string community)
    {
        // Hole cards alone are sent first, then again with the community cards, and the rank is
        // read from the hero seat's meter afterwards.
        _table.UpdateFromPokerBoardData(Board(hole));
        _table.UpdateFromPokerBoardData(Board(hole, community));
        return _model.GameTableSlotsContainerModel.PlayerSlotModels[HERO_SEAT].HandStrengthMeterModel.BestRank.Value;
    }

    private static GameInterfaceStatus Status(int sideToMove, long heroMoney = 1000)
    {
        // Only seats 2 and 4 get money; sideToMove chooses whose turn the status announces.
        var status = new GameInterfaceStatus { SideToMove = sideToMove };
        status.Money[HERO_SEAT] = heroMoney;
        status.Money[OTHER_SEAT] = 1000;
        return status;
    }

    private PokerQueryType? SentQuery()
    {
        // Takes the last frame whose 32-bit value at byte 4 equals the poker-query message type
        // and reads the query type at byte 16; returns null when no such frame was sent.
        byte[] frame = _sent.Frames.LastOrDefault(x => BitConverter.ToInt32(x, 4) == (int)MessageType.IGM_POKER_QUERY);
        return frame == null ? null : (PokerQueryType)BitConverter.ToInt32(frame, 16);
    }

    /// <summary>
    /// Any name other than the three listed maps to auto-fold, which the "fold" test case relies
    /// on.
    /// </summary>
    private static ObservableField<bool> Toggle(GameActionPanelModel panel, string name) => name switch
    {
        "check/fold" => panel.AutoCheckFoldEnabled,
        "check/call" => panel.AutoCheckCallEnabled,
        "call any" => panel.AutoCallAnyEnabled,
        _ => panel.AutoFoldEnabled,
    };

    private static HandRank Rank(string cards) => CardUtilities.CalculateWinCards(new CardSet(cards));

    [Theory]
    [InlineData("Ah Kh", "Qh Jh Th", "Royal flush")]
    [InlineData("9s 8s", "7s 6s 5s 5d Kc", "Straight flush, Nine high")]
    [InlineData("Qc Qd", "Qh Qs 2c", "Four of a kind, Queens")]
    [InlineData("5c Kd", "5h Ks Kc 5d 2c", "Full house, Kings full of Fives")]
    [InlineData("Ah 7h", "2h Kh 9c 9d 4h", "Flush, Ace high")]
    [InlineData("5d 7d", "8h 9s Tc 6c 2d", "Straight, Ten high")]
    [InlineData("Ac 2d", "3h 4s 5c", "Straight, Five high")]
    [InlineData("7c 7d", "7h Ks 2c", "Three of a kind, Sevens")]
    [InlineData("Kc 5d", "Kd 5h 3s 3c 9h", "Two pairs, Kings and Fives")]
    [InlineData("Jc Jd", "5h 3s 2c", "Pair of Jacks")]
    [InlineData("Ac Qd", "9h 5s 3c", "High card, Ace")]
    public void HeroBestRankIsTheBestFiveOfHoleAndBoard(string hole, string community, string message)
    {
        // The wheel row counts the ace low: A-2-3-4-5 reads as Five high.
        Assert.Equal(message, BestRank(hole, community));
    }

    [Fact]
    public void HeroBestRankWaitsForTheFlop()
    {
        // With no community cards the meter stays empty, even for a pair of aces in hand.
        Assert.Equal(string.Empty, BestRank("Ah Ad", ""));
        Assert.Equal("Pair of Aces", BestRank("Ah Ad", "Kc 7d 2s"));
    }

    [Fact]
    public void WinnerGetsTheWinStateAndAChatLineNamingTheHand()
    {
        // Seat attributes are 1-based, so seat 3 is index 2 (the hero) and seat 5 is index 4
        // (Bob).
        History("<win seat=\"3\" amount=\"2000\" pot=\"0\" part=\"FULL\" handrank=\"Qs Qh Ah Kd 5c\"/>");
        History("<win seat=\"5\" amount=\"300\" pot=\"1\" part=\"FULL\"/>");

        Assert.Equal(SlotState.WIN, _model.GameTableSlotsContainerModel.PlayerSlotModels[HERO_SEAT].SlotState.Value);
        var lines = _model.ChatModel.ChatMessages.Select(x => x.ChatMessage).ToList();
        Assert.Contains("Hero", lines[0]);
        // Pair of Queens comes from the handrank cards Qs Qh Ah Kd 5c; Bob's line has no handrank,
        // so no hand is named.
        Assert.Contains("Pair of Queens", lines[0]);
        Assert.Contains("Bob", lines[1]);
        Assert.DoesNotContain("Pair", lines[1]);
    }

    [Theory]
    [InlineData(100, 0, 100, 220)]
    [InlineData(0, 15, 15, 135)]
    public void PotsAddHandPotsStreetBetsAndDeadMoney(long mainHandPot, long dead, long mainPot, long total)
    {
        // Main pot = hand pot + dead money; total = both pots + street bets + slot money. Row one
        // gives 100 + 40 + 30 + 50 = 220, and row two gives (0 + 15) + 40 + 30 + 50 = 135.
        PokerBoardData board = Board();
        board.PotHand[0] = mainHandPot;
        board.PotHand[1] = 40;
        board.PotDead = dead;
        board.BetsStreetStacks[HERO_SEAT, 0] = 10;
        // The hero's two street stacks add up to a bet of 10 + 20 = 30, while the opponent's 50
        // comes from SlotMoney.
        board.BetsStreetStacks[HERO_SEAT, 1] = 20;
        board.SlotMoney[OTHER_SEAT] = 50;
        _table.UpdateFromPokerBoardData(board);

        GameTablePotsModel pots = _model.GameTablePotsModel;
        Assert.Equal((mainPot, 40L, total), (pots.MainPot.Value, pots.SidePot1.Value, pots.TotalPot.Value));
        Assert.Equal((30L, 50L), (pots.PlayerBets[HERO_SEAT], pots.PlayerBets[OTHER_SEAT]));
    }

    // Blinds 5/10, pot 40, call 10: 3BB 30, 9BB 90, half pot 35, three quarters 47, pot 60.
    [Theory]
    [InlineData(1000, 20, 100, true, true, true, true, true, true)]
    [InlineData(1000, 40, 50, true, false, false, false, true, false)]
    [InlineData(10, 20, 100, false, false, false, false, false, false)]
    public void RaisePresetsOfferOnlyAmountsWithinTheRaiseLimits(long heroMoney, long raiseMin, long raiseMax,
        bool manual, bool bb3, bool bb9, bool half, bool threeQuarters, bool pot)
    {
        // The status makes the opponent the side to move and sets the hero's stack. In the third
        // row that stack is 10, below the 20 minimum raise, and the manual panel is expected off.
        _table.UpdateFromGameInterfaceStatus(Status(OTHER_SEAT, heroMoney));
        PokerBoardData board = Board();
        board.PotHand[0] = 40;
        board.CallCost = 10;
        // Bit 4 (call possible) is set with a call cost of 10; the presets are then checked
        // against RaiseTo and RaiseToMax.
        board.ActionsPossible[4] = true;
        board.RaiseTo = raiseMin;
        board.RaiseToMax = raiseMax;
        _table.UpdateFromPokerBoardData(board);

        GameActionPanelModel panel = _model.GameActionPanelContainerModel;
        Assert.Equal(manual, panel.ActiveRaiseManualPanelInteractable.Value);
        // Second row, limits 40 to 50: only three quarters (47) fits, since 3BB 30 and half pot 35
        // fall short and 9BB 90 and pot 60 go over.
        if (manual)
        {
            Assert.Equal((bb3, bb9, half, threeQuarters, pot), (panel.Active3BBButtonInteractable.Value, panel.Active9BBButtonInteractable.Value,
                panel.ActiveRaise12ButtonInteractable.Value, panel.ActiveRaise34ButtonInteractable.Value, panel.ActiveRaisePotButtonInteractable.Value));
        }
    }

    // Action bits: 2 check possible, 4 call possible.
    [Theory]
    [InlineData("check/fold", 2, PokerQueryType.CHECK)]
    [InlineData("check/fold", 4, PokerQueryType.FOLD)]
    [InlineData("check/call", 4, PokerQueryType.CALL)]
    [InlineData("check/call", 2, PokerQueryType.CHECK)]
    [InlineData("call any", 2, PokerQueryType.CHECK)]
    [InlineData("call any", 4, PokerQueryType.CALL)]
    [InlineData("fold", 2, PokerQueryType.FOLD)]
    public void PreActionAnswersForTheHeroWhenItsTurnComes(string preAction, int possible, PokerQueryType expected)
    {
        PokerBoardData board = Board();
        // Bits 0 and 1 are set in every case, and the case's bit adds check (2) or call (4); call
        // gets a cost of 10.
        board.ActionsPossible[0] = board.ActionsPossible[1] = board.ActionsPossible[possible] = true;
        board.CallCost = possible == 4 ? 10 : 0;
        _table.UpdateFromPokerBoardData(board);
        // The opponent moves first, so the toggle is armed while it is not the hero's turn; the
        // hero status next triggers the stored answer.
        _table.UpdateFromGameInterfaceStatus(Status(OTHER_SEAT));
        GameActionPanelModel panel = _model.GameActionPanelContainerModel;
        Toggle(panel, preAction).Value = true;

        _table.UpdateFromGameInterfaceStatus(Status(HERO_SEAT));

        Assert.Equal(expected, SentQuery());
        Assert.False(panel.IsAutoAction);
    }

    [Fact]
    public void CheckCallIsDroppedWhenTheCallCostChanges()
    {
        PokerBoardData board = Board();
        board.ActionsPossible[4] = true;
        board.CallCost = 10;
        _table.UpdateFromPokerBoardData(board);
        _table.UpdateFromGameInterfaceStatus(Status(OTHER_SEAT));
        Toggle(_model.GameActionPanelContainerModel, "check/call").Value = true;
        // The call cost rises from 10 to 40 while check/call is armed, the change this test
        // expects to disarm it.
        board.CallCost = 40;
        _table.UpdateFromPokerBoardData(board);

        _table.UpdateFromGameInterfaceStatus(Status(HERO_SEAT));

        // No query goes out, and the panel shows the normal preflop choices instead.
        Assert.Null(SentQuery());
        Assert.Equal(GameActionPanelState.PREFLOP, _model.GameActionPanelContainerModel.ActionPanelState.Value);
    }

    [Theory]
    [InlineData("2c 2d 2h As Ac", "3c 3d 3h 4s 4c", -1)]  // full house: trips decide
    [InlineData("Ac 2d 3h 4s 5c", "2c 3d 4h 5s 6c", -1)]  // the wheel is the lowest straight
    [InlineData("Ac Kd 9h 5s 3c", "Ad Kh 9s 5c 3d", 0)]   // suits never break ties
    [InlineData("2c 3d 4h 5s 7c", "Ac Ad Kh Qs Jc", -1)]  // class before cards
    public void TiesAndKickers(string a, string b, int expected)
    {
        // A negative result means the first hand is weaker; the reverse call must give the
        // opposite sign.
        Assert.Equal(expected, Rank(a).CompareTo(Rank(b)));
        Assert.Equal(-expected, Rank(b).CompareTo(Rank(a)));
    }

    [Fact]
    public void HandHistoryParsesAHand()
    {
        HandHistory hand = new HandHistory();
        // Game 3001 maps to Omaha, PL to pot limit, flag t to a tournament, and stakes "5/10" to
        // blinds 5 and 10.
        hand.Deserialize("<hand id=\"77\" seats=\"6\" game=\"3001\" betting=\"PL\" flags=\"t\" stakes=\"5/10\" button=\"3\"/>");
        Assert.Equal(("77", GameType.POKER_OMAHA, BettingType.POT_LIMIT, true, 5L, 10L, 3),
            (hand.ID, hand.GameType, hand.BettingType, hand.Tournament, hand.SmallBlind, hand.BigBlind, hand.DealerButton));

        var setup = (SetupElement)HandHistoryElement.Parse("<setup seat=\"1\" nick=\"Ann\" amount=\"1000\"/>");
        // Element seats come in 1-based and are stored 0-based, so seat 1 becomes 0.
        Assert.Equal((0, "Ann", 1000L), (setup.Seat, setup.Nick, setup.Amount));

        var allIn = (GameActionElement)HandHistoryElement.Parse("<actiongame seat=\"2\" action=\"RAISE\" amount=\"990\" flags=\"a\"/>");
        Assert.Equal((1, GameActionType.RAISE, 990L, "a"), (allIn.Seat, allIn.GameActionType, allIn.Amount, allIn.Flags));

        var flop = (RoundElement)HandHistoryElement.Parse("<round name=\"FLOP\" cards=\"Ah Kd 5c\"/>");
        Assert.Equal((RoundType.FLOP, "Ah,Kd,5c"), (flop.RoundType, string.Join(",", flop.Cards)));

        var cards = (CardsElement)HandHistoryElement.Parse("<cards seat=\"2\" action=\"SHOW\" faceup=\"Qs Qh\"/>");
        Assert.Equal((1, CardsActionType.SHOW, "Qs,Qh"), (cards.Seat, cards.CardsActionType, string.Join(",", cards.FaceUp)));

        var win = (WinElement)HandHistoryElement.Parse("<win seat=\"2\" amount=\"2000\" pot=\"0\" part=\"FULL\" handrank=\"Qs Qh Ah Kd 5c\"/>");
        Assert.Equal((1, 2000L, "Qs,Qh,Ah,Kd,5c"), (win.Seat, win.Amount, string.Join(",", win.HandRank)));

        var cancel = (InfoElement)HandHistoryElement.Parse("<info action=\"CANCEL_HAND\"/>");
        Assert.Equal(InfoActionType.CANCEL_HAND, cancel.InfoActionType);
        Assert.Null(HandHistoryElement.Parse("<unknown/>"));
    }
}

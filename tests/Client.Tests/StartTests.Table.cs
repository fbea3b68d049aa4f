/*
 * Drives the dashboard and cash tables through scripts run by WithServer, mostly from the Guest or
 * Seated prefixes, and checks the screens in show order. The showdown test replaces the server's
 * private random source with FixedShuffle, so its Next calls return fixed values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The dashboard and cash tables from the start: a guest who buys in at quick play (100/200, seated first,
// so on the button in the first hand).
public partial class StartTests
{
    [Fact]
    public void TheDashboardShowsTheTopPanelsCountersAndSwitchesTabs()
    {
        // buttonPrefab(Clone)#3 is the tab button that leads to the tournaments view.
        var shows = Shows(WithServer(Guest + "show\nclick buttonPrefab(Clone)#3\nwait 2\nshow\nquit\n"));

        Assert.Contains("topPanelCanvasScaler", shows[0]);
        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[0]);
        Assert.Contains("goldAnimatedCounter  \"0\"", shows[0]);
        Assert.Contains("quickPlay  [button]", shows[0]);
        Assert.Contains("Tournaments(Clone)", shows[1]);
        Assert.Contains("settingsButton  [button]", shows[1]);
    }

    [Fact]
    public void TheStakesChooserOpensAsManyTablesAsChosenWithOneBuyInWindowShown()
    {
        var shows = Shows(WithServer(Guest + "click playHoldem\nwait 1\nshow\nclick plusButton\nwait 1\nshow\nclick ChooseStakes(Clone)/playButton\nwait 4\nshow\nquit\n"));

        // One press of plus moves to two tables and to 50/100. Playing then opens two tables but
        // shows a single buy-in window, for 50/100.
        Assert.Contains("text  \"1 table\"", shows[0]);
        Assert.Contains("smallAndBigBlindText  \"100/200\"", shows[0]);
        Assert.Contains("text  \"2 tables\"", shows[1]);
        Assert.Contains("smallAndBigBlindText  \"50/100\"", shows[1]);
        Assert.Equal(2, Regex.Matches(shows[2], "tableButton  \\[button\\]").Count);
        Assert.Single(Regex.Matches(shows[2], "buyInWindowView\\(Clone\\)"));
        Assert.Contains("stakesText  \"50/100\"", shows[2]);
    }

    [Fact]
    public void TheBuyInWindowTakesATypedAmountAndTheTableShowsStacksAsPostedAndThePot()
    {
        var shows = Shows(WithServer(Guest + "click quickPlay\nwait 2\nshow\ntype valueInputField 5000\nclick playButton\nwait 3\nshow\nquit\n"));

        // The window offers 4K to 10K with 10,000 filled in, and the hero sits with the typed
        // 5,000. The other stacks, 19,900 and 19,800, differ by the 100 between the blinds.
        Assert.Contains("minText  \"4K\"", shows[0]);
        Assert.Contains("maxText  \"10K\"", shows[0]);
        Assert.Contains("valueInputField  [input: \"10,000\"]", shows[0]);
        Assert.Matches("heroSlotPrefab\\(Clone\\)(\\n.*)*?\\n\\s+moneyText  \"5,000\"", shows[1]);
        Assert.Contains("moneyText  \"19,900\"", shows[1]);
        Assert.Contains("moneyText  \"19,800\"", shows[1]);
        // Chips turns each bet text into a number. With both blinds posted the sum is at least
        // 300, and totalPotText must print exactly that sum, with no separators.
        long bets = Regex.Matches(shows[1], "betTexts\\d  \"([^\"]+)\"").Sum(m => Chips(m.Groups[1].Value));
        Assert.True(bets >= 300);
        Assert.Contains("totalPotText  \"" + bets + "\"", shows[1]);
        Assert.Contains("checkButton  [button]", shows[1]);
    }

    // The server's shuffle drawing max * 2 / 3 deals: UTG 6c7c folds, the hero (button, 2c3c) calls, SB 6s4c folds,
    // BB 5cKs checks to the showdown on 4s8c9cKhTc.
    private sealed class FixedShuffle : System.Random
    {
        /// <summary>
        /// Returns two thirds of maxValue rounded down, which is below maxValue whenever maxValue
        /// is positive: Next(52) gives 34, Next(3) gives 2 and Next(1) gives 0. Other Random
        /// members keep their usual behaviour.
        /// </summary>
        public override int Next(int maxValue) => maxValue * 2 / 3;
    }

    [Fact]
    public void AHandPlayedToTheShowdownShowsTheHandsThePotAndTheWinner()
    {
        string screen = WithServer(Seated + "click checkButton\nwait 1.5\nshow\n" + string.Concat(Enumerable.Repeat("click checkButton\nwait 1.5\n", 3)) + "show\nquit\n", server =>
        {
            // The server's private _random field is replaced before any hand is dealt, so the
            // first deal already comes from FixedShuffle.
            typeof(PokerServer.State).GetField("_random", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(server.State, new FixedShuffle());
            server.Settings.HandEndMs = 6000;
        });
        var shows = Shows(screen);

        // After the first check the main pot is 500: the hero's 200, the big blind's 200, and the
        // small blind's 100 left in after folding.
        Assert.Contains("mainPotText  \"500\"", shows[0]);
        // Regex.Split puts the text before the first seat at index 0, so Skip(2) drops that text
        // and the first seat. A screen counts as the showdown when any later seat has a card
        // renderer showing a face.
        var showdown = shows.FirstOrDefault(s => Regex.Split(s, "\n +Seat").Skip(2)
            .Any(seat => seat.Contains("cardsTexasRenderer") && Regex.IsMatch(seat, "cardImage  \\[[2-9TJQKA][shdc](_4c)?\\]")));
        Assert.NotNull(showdown);
        Assert.Matches("wins \\d+ from the main pot with (Pair of|Two pairs|Three|Straight|Flush|Full|Four|High|Royal)", screen);
    }

    [Fact]
    public void AChatLineSentAtTheTableComesBackInItsChat()
    {
        string screen = WithServer(Guest + "click quickPlay\nwait 2\nclick closeButton\nwait 1\ntype Chat/inputField hello table\nclick Chat/sendButton\nwait 2\nshow\nquit\n");

        Assert.Matches("chatList(\\n.*)*textPrefab\\(Clone\\)  \"<color=#afafafff>hello table</color>\"", screen);
    }

    [Fact]
    public void AHeroWhoSitsOutIsShownSittingOutUntilBack()
    {
        var shows = Shows(WithServer(Seated + "click foldButton\nwait 1\nclick restButton\nwait 1\nshow\nclick backButton\nwait 2\nshow\nquit\n"));

        // Sitting out must follow the hero's slot in the dump. Once the hero is back, the text
        // appears nowhere.
        Assert.Matches("heroSlotPrefab\\(Clone\\)\\n(.*\\n)*?\\s+actionText  \"Sitting out\"", shows[0]);
        Assert.Contains("backButton  [button]", shows[0]);
        Assert.DoesNotContain("Sitting out", shows[1]);
    }

    [Fact]
    public void TheTableSettingsLeaveTheTableAndTheChipsGoBack()
    {
        var shows = Shows(WithServer(Seated + "click settingsButton\nwait 1\nshow\nclick anchor1/settingButtonPrefab(Clone)/button\nwait 1\n"
            + "click yesButton/GradientButton(Clone)\nwait 5\nshow\nquit\n"));

        Assert.Contains("label  \"Leave table\"", shows[0]);
        Assert.Contains("label  \"Rebuy\"", shows[0]);
        Assert.Contains("label  \"Stand up after this hand\"", shows[0]);
        Assert.Contains("label  \"Hand strength meter\"", shows[0]);
        // Confirming Leave table returns to the dashboard with 10,000 chips, so the table's chips
        // went back to the balance.
        Assert.DoesNotContain("heroSlotPrefab", shows[1]);
        Assert.DoesNotContain("checkButton", shows[1]);
        Assert.Contains("quickPlay  [button]", shows[1]);
        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[1]);
    }

    [Fact]
    public void AFifthTableOpensTheTableLimitWindowThatClosesATable()
    {
        string open = "click openTableButtonPrefab(Clone)#1\nwait 1\nclick quickPlay\nwait 2\nclick closeButton\nwait 1\n";
        // Quick play and three open sequences, each adding a table, come before the last quick
        // play. The limit window then lists five 100/200 Hold'em entries, and closing the first
        // one leaves four table buttons and no window.
        var shows = Shows(WithServer(Guest + "click quickPlay\nwait 2\nclick closeButton\nwait 1\n" + open + open + open
            + "click quickPlay\nwait 3\nshow\nclick tablesComponents0/CloseTableButton/GradientButton(Clone)\nwait 2\nshow\nquit\n"));

        Assert.Equal(5, Regex.Matches(shows[0], "Stakes  \"100/200\"").Count);
        Assert.Equal(5, Regex.Matches(shows[0], "GameType  \"Texas Hold'em\"").Count);
        Assert.DoesNotContain("tableCountLimitExceededWindowView", shows[1]);
        Assert.Equal(4, Regex.Matches(shows[1], "tableButton  \\[button\\]").Count);
    }

    [Fact]
    public void TheHandStrengthMeterShowsTheBestHandUntilSwitchedOff()
    {
        string settings = "click settingsButton\nwait 1\nclick anchor5/settingButtonPrefab(Clone)/button\nclick downwardScrollSnap/backButton\nwait 1\n";
        var shows = Shows(WithServer(Seated + "show\nclick checkButton\nwait 2\nclick checkButton\nwait 1\nshow\n" + settings + "show\n" + settings + "show\nquit\n"));

        // The meter is absent when first seated and shows a best hand after two checks. It
        // disappears after one click on the anchor5 setting and returns after a second click.
        Assert.DoesNotContain("bestRankLocalizableText", shows[0]);
        Assert.Matches("hsmPanel\\n\\s+bestRankLocalizableText  \"Best hand: [A-Z]", shows[1]);
        Assert.DoesNotContain("bestRankLocalizableText", shows[2]);
        Assert.Matches("hsmPanel\\n\\s+bestRankLocalizableText  \"Best hand: [A-Z]", shows[3]);
    }
}

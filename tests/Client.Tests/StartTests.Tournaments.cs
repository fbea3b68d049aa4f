using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Tournaments and the Jackpot Arena, from the start.
public partial class StartTests
{
    [Fact]
    public void APlainSitAndGoEndsInItsOwnResultsWindow()
    {
        // heads-up, the hero all-in until one of the two is out: the tournament's own window, first place or second
        string allIn = string.Concat(Enumerable.Repeat("click allinButton\nclick raiseButton\nwait 1\n", 20));
        // Two seats, a 500 ms start and no pause between hands, so the twenty all-in rounds settle
        // the tournament long before the final show.
        string screen = WithServer(Guest + "wait 1\nclick buttonPrefab(Clone)#3\nwait 1\nclick bigSitAndGoButton\nwait 1\nclick registerButton\nwait 4\n"
            + allIn + "wait 4\nshow\nquit\n", server => { server.Settings.SitAndGoSize = 2; server.Settings.SitAndGoStartMs = 500; server.Settings.HandEndMs = 0; });
        string shown = Shows(screen)[0];

        // Either seat may win, so both windows are accepted: the loser's placement "2" or the
        // winner's 2,000 game chips.
        Assert.Matches("tournamentLoseWindowView\\(Clone\\)[^>]*placementText  \"2\"|tournamentWinFirstPlaceWindowView\\(Clone\\)[^>]*gamechipsPrizeText  \"2,000\"", shown);
        // A plain sit-and-go pays no gold and never opens a Jackpot Arena view.
        Assert.DoesNotContain("goldPrizeText", shown);
        Assert.DoesNotContain("jackpotArena", shown);
    }

    [Fact]
    public void AWonPreliminaryRoundLeadsToTheJackpotRoundAndItsWheel()
    {
        // a preliminary round of one seat is won at once; its ticket enters the jackpot round, whose wheel stops on the pot the server drew
        var shows = Shows(WithServer(Guest + "wait 1\nclick arenaButtonPrefab(Clone)/button#1\nwait 1\nclick buttonPreliminary/button\nwait 3\nshow\n"
            + "click playNextRoundButton/GradientButton(Clone)\nwait 2\nshow\nwait 3.5\nshow\nwait 1\nshow\nwait 1\nshow\nquit\n",
            server => { server.Settings.SitAndGoSize = 1; server.Settings.SitAndGoStartMs = 500; }));
        // The pot the server drew appears on the prize view of the second show.
        string pot = Regex.Match(shows[1], "tournamentPrizeText  \"(\\d+)\"").Groups[1].Value;

        Assert.Contains("jackpotArenaRoundWinWindowView(Clone)", shows[0]);
        Assert.Contains("gamechipsPrizeText  \"3,000\"", shows[0]);
        Assert.Contains("jackpotArenaPrizeView(Clone)", shows[1]);
        Assert.Contains("maxPrizeText  \"20,000\"", shows[1]);
        // The wheel may stop in any later show, so all of them are searched. The number is
        // formatted with invariant group separators, e.g. 12345 becomes "12,345".
        Assert.Contains(shows.Skip(2), s => Regex.IsMatch(s, "\n +prizeText  \"" + long.Parse(pot).ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\""));
    }

    [Fact]
    public void ASignUpToThePreliminaryRoundShowsTheSignedPlayersOnTheArenaCard()
    {
        var shows = Shows(WithServer(Guest + "wait 1\nclick arenaButtonPrefab(Clone)/button#1\nwait 1\nclick buttonPreliminary/button\nwait 2\nshow\nquit\n"));

        // The seat count is not set here, so the three seats come from the server's default
        // settings.
        Assert.Contains("registeredPlayers  \"Registered: 1 / 3\"", shows[0]);
    }

    [Fact]
    public void TheCashGrindsFirstLevelIsClaimedAfterHandsAndPaysItsPrize()
    {
        // hands at 100/200 earn 20 points each; the first level (40 points) pays 400 when claimed
        string folds = string.Concat(Enumerable.Repeat("click foldButton\nwait 1\n", 8));
        var shows = Shows(WithServer(Seated + folds
            + "click grindButton\nwait 2\nshow\nclick cashGrindCardPrefab(Clone)/claimButton\nwait 2\nshow\nquit\n", server => server.Settings.HandEndMs = 0));

        // The first card shows 400, a full progress bar and a claim button right after its image.
        Assert.Matches("value  \"400\"\\s+grindProgressBar\\s+percent  \"[^\"]*>100<[^\"]*\"\\s+cardImage  \\[collection_0_card_1\\]\\s+claimButton", shows[0]);
        Assert.Contains("gamechipsAnimatedCounter  \"0\"", shows[0]);
        // Once the level is claimed, the claim button no longer follows the first card.
        Assert.DoesNotMatch("collection_0_card_1\\]\\s+claimButton", shows[1]);
        Assert.Contains("gamechipsAnimatedCounter  \"400\"", shows[1]);
    }
}

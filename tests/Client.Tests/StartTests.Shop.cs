/*
 * Runs the client against the test server for missions, VIP, purchases, CRM promotions and the
 * progressive bonus. Each test compares chip counts, read through Gamechips, before and after a
 * claim or purchase. Account logs in with an existing account, while the others start from Guest
 * or Seated. Server settings and a temporary CRM file are applied in the callback before the
 * script runs.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// Missions, VIP, shop, CRM promotions, the progressive bonus and news, from the start.
public partial class StartTests
{
    private const string Account = "wait 2\nclick garvotiaLoginButton\nwait 1\nclick Register(Clone)/login\nwait 1\ntype Login(Clone)/login Tester\ntype Login(Clone)/pass secret\nclick loginButton\nwait 6\n";
    /// <summary>
    /// Folding opens a confirmation window whose own foldButton must be clicked as well.
    /// </summary>
    private const string FoldAHand = "click actionsPanel/foldButton\nclick checkFoldWindowView(Clone)/foldButton\nwait 1.5\n";

    [Fact]
    public void AMissionProgressedByHandsIsClaimedAndItsSlotWaits()
    {
        // the server of the test knows the account "Tester" (password "secret")
        var shows = Shows(WithServer(Account + SitDown + FoldAHand + FoldAHand + FoldAHand + FoldAHand
            + "click missionsButton\nwait 1\nshow\nclick missionCardViewPrefab(Clone)/claimButton\nwait 2\nshow\nquit\n",
            server => { server.State.Create("Tester", "secret", false); server.Settings.HandEndMs = 0; }));

        Assert.Matches("description  \"Play 3 hands\"\\s+prizeItem\\s+value  \"1,000\"\\s+progressBar\\s+percent  \"3/3\"\\s+claimButton  \\[button\\]", shows[0]);
        // Claiming adds exactly the mission's 1,000 prize. The claim button is then gone, and a
        // timer announces the next mission.
        Assert.Equal(Gamechips(shows[0]) + 1000, Gamechips(shows[1]));
        Assert.DoesNotContain("claimButton", shows[1]);
        Assert.Contains("nextMissionTimer  \"Next mission in 59m", shows[1]);
    }

    [Fact]
    public void AVipLevelReachedByHandsIsClaimedOnce()
    {
        string screen = WithServer(Seated + FoldAHand + FoldAHand + FoldAHand + FoldAHand
            + "click heroSlotPrefab(Clone)/slotAvatarButton\nwait 1\nclick vipProgramButton\nwait 2\nshow\nclick claimLevelPrizes\nwait 2\nshow\nquit\n",
            server => server.Settings.HandEndMs = 0);
        var shows = Shows(screen);

        Assert.Matches("Vip\\(Clone\\)\\s+vipLevel  \"2\"\\s+vipPoints  \"[^\"]+\"\\s+claimLevelPrizes  \\[button\\]\\s+levelBonus  \"1,000\"", shows[0]);
        // The level's prize can be claimed only once: after the claim its button is no longer on
        // screen.
        Assert.DoesNotContain("claimLevelPrizes", shows[1]);
    }

    [Fact]
    public void APurchaseIsCreditedByTheServerOnlyWhenTheStorePaysIt()
    {
        // The store is set to pay the next purchase. The first click on the 20,000 tile raises
        // 10,000 to 30,000, and the second click, which is unpaid, leaves 30,000.
        UnityEngine.Purchasing.UnityPurchasing.PayNextPurchaseForTest();
        string screen = WithServer(Guest + "click shopBigButton\nwait 2\nshow\nclick gamechipsTilePrefab(Clone)/button#1\nwait 3\nshow\n"
            + "click gamechipsTilePrefab(Clone)/button#1\nwait 3\nshow\nquit\n");
        var shows = Shows(screen);

        Assert.Matches("gamechipsTilePrefab\\(Clone\\)\\s+button  \\[button\\]\\s+price  \"\\$0.99\"\\s+newValue  \"20,000\"", shows[0]);
        Assert.Contains("bonusDescription  \"5,000 chips a day for 7 days\"", shows[0]);
        Assert.Equal(10000, Gamechips(shows[0]));
        Assert.Equal(30000, Gamechips(shows[1]));
        Assert.Equal(30000, Gamechips(shows[2]));
    }

    [Fact]
    public void TheCrmWindowOpensTheShopAndTheNewsCardsClaimPaysOnce()
    {
        string screen = WithServer(Guest + "show\nclick groups2/buttonsPanel/buttonPrefab(Clone)/GradientButton(Clone)#1\nwait 2\nshow\n"
            + "click downwardScrollSnap/backButton\nwait 1\nclick buttonPrefab(Clone)#1\nwait 2\nclick groups0/buttonsPanel/buttonPrefab(Clone)/GradientButton(Clone)\nwait 2\n"
            + "click groups0/buttonsPanel/buttonPrefab(Clone)/GradientButton(Clone)\nwait 2\nshow\nquit\n", server =>
            {
                // the operator's file: the default's news card, and a window
                server.Settings.CrmFile = Path.GetTempFileName();
                // crm.json is read from AppContext.BaseDirectory, the test output folder. The
                // window promotion is appended to its promotions array, and the result is written
                // to the temporary file the server setting names.
                var promotions = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "crm.json")));
                ((JArray)promotions["promotions"]).Add(JObject.Parse(@"{""id"": 2, ""type"": ""window"", ""layout"": ""left_aligned"", ""header"": ""Chips sale"",
                    ""short_description"": ""More chips for your money"", ""long_description"": ""Every pack in the shop gives a bonus this week."",
                    ""background_url"": """", ""start_timestamp"": 0, ""end_timestamp"": 0, ""timer_visible"": false,
                    ""buttons"": [{""label"": ""Shop"", ""color"": ""GOLD"", ""action"": ""shop""}, {""label"": ""IDS_CLOSE"", ""color"": ""GRAY"", ""action"": ""close""}]}"));
                File.WriteAllText(server.Settings.CrmFile, promotions.ToString());
            });
        var shows = Shows(screen);

        // The first screen, before any click, already shows the window. Its first GradientButton
        // is the Shop action, so the second screen has the shop and no window.
        Assert.Matches("crmWindowView\\(Clone\\)\\s+closeButton  \\[button\\]\\s+header  \"Chips sale\"\\s+groups2\\s+shortDescription  \"More chips for your money\"", shows[0]);
        Assert.DoesNotContain("crmWindowView", shows[1]);
        Assert.Contains("Shop(Clone)", shows[1]);
        Assert.Matches("crmView\\(Clone\\)\\s+groups0\\s+shortDescription  \"A welcome gift\"", shows[2]);
        // The news card's button is clicked twice, yet the chips read 15,000, a single payment
        // above the 10,000 a guest holds in the other tests.
        Assert.Equal(15000, Gamechips(shows[2]));
        Assert.Matches("firstTimeOfferView\\(Clone\\)\\s+gamechipsValue  \"120,000\"\\s+goldValue  \"50\"\\s+oldGamechipsView  \"60,000\"\\s+bonusGamechipsValue  \"35,000\"\\s+bonusDescription  \"5,000 chips every 24 hours, 7 times\"\\s+buyValue  \"\\$19.99\"", shows[2]);
    }

    [Fact]
    public void TheProgressiveBonusPaysTheDaysPrizeAndCountsDownToTheNext()
    {
        string screen = WithServer(Guest + "click shopBigButton\nwait 2\nshow\nclick progressiveBonusTilePrefab(Clone)/claimButton\nwait 4\nshow\nquit\n");
        var shows = Shows(screen);

        Assert.Matches("progressiveBonusTilePrefab\\(Clone\\)\\s+claimButton  \\[button\\]\\s+dayText  \"Day 1\"\\s+prizeValue  \"1,000\"", shows[0]);
        // Day 1 pays 1,000, taking 10,000 to 11,000. The tile then shows Day 2's 2,000 prize and a
        // countdown of just under 24 hours.
        Assert.Equal(11000, Gamechips(shows[1]));
        Assert.Matches("dayText  \"Day 2\"\\s+prizeValue  \"2,000\"\\s+countdownGroup\\s+countdown  \"Next bonus in 23h 59m\"", shows[1]);
    }
}

/*
 * Some tests start a background task in the server callback that acts as a second player, either
 * waiting for an invite in the lobby or sitting at a new cash table. The test awaits that task
 * once the client script ends. The remaining tests drive the client alone through the career
 * profile, the deck setting, the tutorial, reconnect and resume.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Messages;
using PokerServer;
using Xunit;

// Friends, notifications, career, the deck, the tutorial, reconnect and resume, from the start. The second
// player, "bob", is a plain socket client speaking the wire format through the server's Peer.
public partial class StartTests
{
    /// <summary>
    /// Opens a Peer to the given port on the loopback address and sends IGM_ACCESS with the login
    /// and password hash of the account the tests create, plus the table config. The caller owns
    /// and disposes the returned peer.
    /// </summary>
    private static Peer Bob(GameServer server, int port, TableConfig table)
    {
        var peer = new Peer(new TcpClient("127.0.0.1", port));
        var config = new ConnectionConfig { AccessLogin = "bob", AccessPassword = State.Md5("secret1") };
        peer.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_ACCESS, config, (byte)0, table));
        return peer;
    }

    [Fact]
    public async Task AFriendOnlineIsInvitedFromTheTablesInviteSlot()
    {
        Task<SeatReservationAttract> invitation = null;
        string screen = WithServer(Seated + "click inviteButton\nwait 1\nshow\nclick rowPrefab(Clone)\nwait 2\nquit\n", server =>
        {
            server.State.Create("bob", "secret1", false);
            // Half a second after setup, Bob joins the lobby and reads messages, skipping every
            // type until a seat reservation invite arrives. The 30-second token bounds the reads.
            invitation = Task.Run(async () =>
            {
                await Task.Delay(500);
                using var bob = Bob(server, server.Settings.LobbyPort, new TableConfig());
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                while (true)
                {
                    var (type, body) = await bob.ReadAsync(timeout.Token);
                    if (type != MessageType.IGM_SEAT_RESERVATION_ATTRACT) continue;
                    var attract = new SeatReservationAttract();
                    attract.Deserialize(body);
                    return attract;
                }
            });
        });

        Assert.Contains("rowPrefab(Clone)  [button]", screen);
        Assert.Contains("Nick  \"bob\"", screen);
        SeatReservationAttract received = await invitation;
        // The stakes carried by the invite Bob received must match the stakesText shown for it.
        Assert.Contains("stakesText  \"" + received.TableConfig.MoneyStructureSb + "/" + received.TableConfig.MoneyStructureLb + "\"", screen);
    }

    [Fact]
    public async Task AFriendSittingAtACashTableIsANotificationThatJoinsTheTable()
    {
        Task<Peer> seated = null;
        var shows = Shows(WithServer(Guest + "wait 2\nshow\nclick socialNotification(Clone)\nwait 4\nshow\nquit\n", server =>
        {
            server.State.Create("bob", "secret1", false);
            // The task polls until the lobby counts someone online, then opens a 50/100 cash table
            // and seats Bob there with a 5,000 buy-in, which gives the client its notification.
            seated = Task.Run(async () =>
            {
                while (server.Lobby.OnlineCount == 0) await Task.Delay(100);
                CashTable table = server.Tables.Create(50, 100);
                var bob = Bob(server, server.Settings.TablePort, table.Config);
                bob.Send(ConnectionMessageSerializer.SerializeMessage(MessageType.IGM_BUYIN, new TicketBuyin { MoneyRequested = 5000 }));
                return bob;
            });
        }));
        (await seated).Dispose();

        Assert.Contains("bob</color></b> is playing at a <b><color=#D3F8FFFF>50/100</color></b> table.", shows[0]);
        Assert.Contains("buyInWindowView(Clone)", shows[1]);
        Assert.Contains("stakesText  \"50/100\"", shows[1]);
    }

    [Fact]
    public void TheCareerProfileShowsTheStatisticsAfterAHand()
    {
        string screen = WithServer(Seated + "click foldButton\nwait 2\nclick heroSlotPrefab(Clone)/slotAvatarButton\nwait 1\nshow\nquit\n");

        // After one fold, handsPlayed shows a single digit from 1 to 9, and the bankroll high
        // stays at the starting 10,000.
        Assert.Matches("handsPlayed  \"[1-9]\"", screen);
        Assert.Contains("biggestBankroll  \"10,000\"", screen);
    }

    [Theory]
    [InlineData("", "_4c")]
    [InlineData("click settingsButton\nwait 1\nclick anchor3/settingButtonPrefab(Clone)/button\nwait 1\n", "")]
    public void TheHerosCardsComeFromTheFourColourDeckWhileTheSettingIsOn(string settings, string suffix)
    {
        string screen = WithServer(Guest + settings + SitDown + "wait 1\nshow\nquit\n");

        Assert.Matches("cardImage  \\[[2-9TJQKA][cdhs]" + suffix + "\\]", screen);
        // With no settings click the cards use _4c images. After the anchor3 setting is clicked
        // they are plain, and then no image may end in _4c].
        Assert.Equal(suffix == "", !screen.Contains("_4c]"));
    }

    [Fact]
    public void TheJackpotArenasMoreInfoOpensTheTutorialWhoseStepsEndInClose()
    {
        var shows = Shows(WithServer(Guest + "wait 1\nclick moreInfoButton\nwait 1\nshow\nclick nextStepButton\nwait 1\nclick nextStepButton\nwait 1\nshow\n" +
            "click indicatorsNextStepCanvasGroup\nwait 1\nshow\nquit\n"));

        Assert.Contains("Step1  \"The Jackpot Arena: win the preliminary round to play for the jackpot.\"", shows[0]);
        Assert.Contains("indicatorsNextStepLocalizableText  \"Next\"", shows[0]);
        Assert.Contains("indicatorsNextStepLocalizableText  \"Close\"", shows[1]);
        Assert.DoesNotContain("tutorialWindowView", shows[2]);
    }

    [Fact]
    public void AfterALostNetworkTheServerKeepsTheSeatAndTheClientReconnectsToIt()
    {
        var shows = Shows(WithServer(Seated + "offline\nwait 2\nonline\nclick refresh\nwait 6\nshow\n" +
            "click tableActionsPanel/backButton\nwait 5\nshow\nquit\n"));

        // After reconnecting, the hero's slot and the table buttons are back with no buy-in
        // window, so the seat was kept rather than bought again.
        Assert.Contains("heroSlotPrefab(Clone)", shows[0]);
        Assert.Matches("tableActionsPanel\\s*standUpButton  \\[button\\]\\s*backButton  \\[button\\]", shows[0]);
        Assert.DoesNotContain("buyInWindowView", shows[0]);
        Assert.Contains("foldButton  [button]", shows[1]);
    }

    [Fact]
    public void ResumingAfterALongPauseReloadsTheSceneAndLogsInAgain()
    {
        string screen = WithServer(Guest + "click settingsButton\nwait 1\npause\nwait 21\nresume\nwait 6\nshow\nquit\n");

        // The settings window opened before the 21-second pause is gone after resume, and the
        // 10,000 chips show the dashboard again.
        Assert.DoesNotContain("Settings(Clone)", screen);
        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", screen);
    }
}

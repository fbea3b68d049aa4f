using System;
using System.Linq;
using System.Text.RegularExpressions;
using PokerServer;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The program started as the README starts it: host's Program.Run loads "GameMobile" and takes commands.
public partial class StartTests
{
    private static string Start(string xmlHost, string commands)
    {
        Environment.SetEnvironmentVariable("POKER_XML_HOST", xmlHost);
        Environment.SetEnvironmentVariable("POKER_PAY_HOST", xmlHost);
        Environment.SetEnvironmentVariable("POKER_MISSIONS_URL", xmlHost + "/missions/info");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid()));
        UnityEngine.PlayerPrefs.Reload();
        // as in a new process, the login's static state starts over
        LoginManager.GuestTransferTargetLoginType = LoginType.None;
        typeof(LoginManager).GetField("_logoutFromGuest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        var output = new StringWriter();
        Program.Run(new StringReader(commands), output);
        UnityEngine.EngineLoop.UnloadScene();
        UnityEngine.EngineLoop.Frame(); // the scene reload that the lobby's closing queued runs here, and ends too
        UnityEngine.EngineLoop.UnloadScene();
        return output.ToString();
    }

    private static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void WithNoServerTheConnectionErrorViewOffersRetry()
    {
        string screen = Start("http://127.0.0.1:" + ClosedPort(), "wait 2\nshow\nquit\n");

        Assert.Contains("ConnectionError(Clone)", screen);
        Assert.Contains("refresh  [button]", screen);
        Assert.DoesNotContain("ChooseLogin(Clone)", screen);
    }

    private static string WithServer(string commands, Action<GameServer> prepare = null)
    {
        var settings = new Settings { HttpPort = ClosedPort(), LobbyPort = ClosedPort(), TablePort = ClosedPort(), TournamentPort = ClosedPort(), BotDelayMs = 0 };
        using var server = new GameServer(settings);
        if (prepare != null) prepare(server);
        server.Start();
        return Start("http://127.0.0.1:" + settings.HttpPort, commands);
    }

    [Fact]
    public void WithTheServerTheChooseLoginViewOffersGuestAccountAndFacebook()
    {
        string screen = WithServer("wait 2\nshow\nquit\n");

        Assert.Contains("ChooseLogin(Clone)", screen);
        Assert.Contains("guestButton  [button]", screen);
        Assert.Contains("garvotiaLoginButton  [button]", screen);
        Assert.Contains("fbLoginButton  [button]", screen);
    }

    [Fact]
    public void ANewGuestReachesTheDashboardAndPlaysAHandToItsEnd()
    {
        string screen = WithServer("wait 3\nclick guestButton\nwait 6\nshow\nclick quickPlay\nwait 4\nclick maxButton\nclick playButton\nwait 8\nshow\nclick foldButton\nwait 8\nshow\nquit\n");
        var shows = screen.Split("> show").Skip(1).ToArray();

        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[0]);
        Assert.Contains("heroSlotPrefab(Clone)", shows[1]);
        Assert.Contains("foldButton  [button]", shows[1]);
        var hands = shows.Skip(1).Select(s => Regex.Match(s, "handNumberText  \"#(\\d+)\"").Groups[1].Value).ToArray();
        Assert.NotEqual("", hands[0]);
        Assert.NotEqual(hands[0], hands[1]);
    }

    [Fact]
    public void AnAccountLoginWithAnUnknownNameIsRefusedOnTheLoginView()
    {
        string screen = WithServer("wait 2\nclick garvotiaLoginButton\nwait 1\nclick Register(Clone)/login\nwait 1\ntype Login(Clone)/login nobody\ntype Login(Clone)/pass wrong\nclick loginButton\nwait 3\nshow\nquit\n");

        Assert.Contains("errorText  \"Unknown account: nobody\"", screen);
    }
}

/*
 * Runs the whole client through Program.Run on a command script and checks the text of its screen
 * dumps. Start points the XML, pay and missions URLs at one host, gives each run a new
 * persistent-data directory and resets login statics so runs stay apart. WithServer first boots a
 * GameServer on ports from ClosedPort. A bare ClosedPort address leaves the client with nothing to
 * reach.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PokerServer;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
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
        // The field is private, so it is reset by reflection; otherwise its value would carry over
        // from an earlier run in the same process.
        typeof(LoginManager).GetField("_logoutFromGuest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        var output = new StringWriter();
        Program.Run(new StringReader(commands), output);
        UnityEngine.EngineLoop.UnloadScene();
        UnityEngine.EngineLoop.Frame(); // the scene reload that the lobby's closing queued runs here, and ends too
        UnityEngine.EngineLoop.UnloadScene();
        return output.ToString();
    }

    // A new guest at the dashboard; seated at quick play (100/200) with the most chips the buy-in takes.
    private const string Guest = "wait 3\nclick guestButton\nwait 4\n";
    private const string SitDown = "click quickPlay\nwait 2\nclick maxButton\nclick playButton\nwait 3\n";
    private const string Seated = Guest + SitDown;

    /// <summary>
    /// Drops the text before the first "&gt; show", so index 0 is the first dump; a script with two
    /// shows gives two elements.
    /// </summary>
    private static string[] Shows(string screen) => screen.Split("> show").Skip(1).ToArray();

    /// <summary>
    /// "1.5K" becomes 1.5 × 1000 = 1500, read with the invariant culture so the point is decimal;
    /// "12,345" loses its commas and becomes 12345.
    /// </summary>
    private static long Chips(string text) =>
        text.EndsWith("K") ? (long)(double.Parse(text.TrimEnd('K'), System.Globalization.CultureInfo.InvariantCulture) * 1000) : long.Parse(text.Replace(",", ""));

    /// <summary>
    /// The capture holds only digits and commas, so the K form never reaches Chips from here; with
    /// no match the group is empty and long.Parse throws.
    /// </summary>
    private static long Gamechips(string show) => Chips(Regex.Match(show, "gamechipsAnimatedCounter  \"([\\d,]+)\"").Groups[1].Value);

    private static int ClosedPort()
    {
        // Port 0 makes the OS pick an unused port; once the listener stops, nothing listens on the
        // returned port.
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

    [Fact]
    public void WhenTheServerGoesAwayTheDashboardGivesWayToTheConnectionError()
    {
        // prepare schedules Dispose 12000 ms out, so the first dump, after Guest's waits, shows
        // the dashboard and the one after wait 12 is expected to find the server gone.
        var shows = Shows(WithServer(Guest + "show\nwait 12\nshow\nquit\n", server => Task.Delay(12000).ContinueWith(_ => server.Dispose())));

        Assert.Contains("quickPlay  [button]", shows[0]);
        Assert.Contains("ConnectionError(Clone)", shows[1]);
        Assert.DoesNotContain("quickPlay", shows[1]);
    }

    private static string WithServer(string commands, Action<GameServer> prepare = null)
    {
        var settings = new Settings { HttpPort = ClosedPort(), LobbyPort = ClosedPort(), TablePort = ClosedPort(), TournamentPort = ClosedPort(), BotDelayMs = 0 };
        using var server = new GameServer(settings);
        // Runs before Start, so a callback can hook the server before it serves anything.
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
    public void AnAccountLoginWithAnUnknownNameIsRefusedOnTheLoginView()
    {
        string screen = WithServer("wait 2\nclick garvotiaLoginButton\nwait 1\nclick Register(Clone)/login\nwait 1\ntype Login(Clone)/login nobody\ntype Login(Clone)/pass wrong\nclick loginButton\nwait 3\nshow\nquit\n");

        Assert.Contains("errorText  \"Unknown account: nobody\"", screen);
    }
}

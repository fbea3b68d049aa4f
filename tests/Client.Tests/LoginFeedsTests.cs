/*
 * Tests the login-screen feeds against a local HTTP host that returns scripted XML replies. Each
 * test starts a feed request with callbacks and then runs engine frames until a callback fires. It
 * checks both the parsed result and the query string the feed sent, including the signature and
 * the single retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in this collection all run frames of the shared engine loop, so they are grouped and not
/// run side by side.
/// </summary>
[Collection("EngineLoop")]
public class LoginFeedsTests
{
    // A local XML host: answers each request with the next scripted (status, body), the last one repeating.
    private sealed class FeedServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Reply k (counted from 1) goes to request k; later requests get the last reply again.
        /// </summary>
        private readonly (int status, string body)[] _replies;
        public readonly List<NameValueCollection> Queries = new List<NameValueCollection>();
        public readonly List<string> RawQueries = new List<string>();
        public readonly string Host;

        public FeedServer(params (int, string)[] replies)
        {
            _replies = replies;
            // Port 0 makes the system choose a free loopback port. The probe is stopped at once so
            // HttpListener can bind that same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Host + "/");
            _listener.Start();
            // Requests are answered on a background task for as long as the listener is open.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, the pending wait throws, and this catch ends
                // the loop.
                try { context = await _listener.GetContextAsync(); } catch { return; }
                int index;
                // The lists are filled on the serving task, and the lock keeps the count and the
                // reply index in step.
                lock (Queries)
                {
                    Queries.Add(context.Request.QueryString);
                    // IndexOf gives -1 when there is no '?', so the whole raw URL is stored then.
                    // Otherwise only the text after the '?' is stored, still percent-escaped.
                    RawQueries.Add(context.Request.RawUrl.Substring(context.Request.RawUrl.IndexOf('?') + 1));
                    // For example, with replies [(500), (200)] the first request gets index 0, and
                    // the second and any later request get index 1.
                    index = Math.Min(Queries.Count, _replies.Length) - 1;
                }
                byte[] body = Encoding.UTF8.GetBytes(_replies[index].body);
                context.Response.StatusCode = _replies[index].status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public LoginFeedsTests()
    {
        // Every test starts with this flag cleared, whatever an earlier test left in it.
        AppLifeCycle.IsAppClosed = false;
    }

    /// <summary>
    /// Runs an engine frame about every 5 ms until done() holds or the time runs out. A timeout
    /// returns silently, so the test's own asserts then report the failure.
    /// </summary>
    private static void Pump(Func<bool> done, double seconds = 5)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.Frame();
            Thread.Sleep(5);
        }
    }

    private static string Reply(string inner) => "<response>" + inner + "</response>";

    [Fact]
    public void MaintenanceReplyGivesStateAndEnd()
    {
        using var server = new FeedServer((200, Reply("<in_progress>1</in_progress><start>1700000000</start><end>1700003600</end>")));
        MaintenanceInfo info = null;
        new MaintenanceFeed(server.Host, 3000).RequestFeedDataAsync(i => info = i);
        Pump(() => info != null);

        Assert.Null(info.Error);
        Assert.True(info.InProgress);
        Assert.Equal(1700003600, info.End);
        // The query names the feed's action and carries the game number given to the constructor.
        Assert.Equal("maintenance", server.Queries[0]["action"]);
        Assert.Equal("3000", server.Queries[0]["game_number"]);
    }

    [Fact]
    public void ErrorReplyGivesTheServersMessage()
    {
        using var server = new FeedServer((200, Reply("<error>7</error><msg>Nick already taken</msg>")));
        string error = null;
        // A success still sets the variable, which ends the pump at once, and the equality check
        // then fails on the "success" text.
        Start("register", server.Host, ok => error = "success " + ok, e => error = e);
        Pump(() => error != null);

        Assert.Equal("Nick already taken", error);
    }

    [Theory]
    [InlineData("validate", "<ok>1</ok>", "Required parameters not found: email")]
    [InlineData("remind", "not xml", "Exception during parsing")]
    public void UnusableReplyIsAnError(string feed, string reply, string expected)
    {
        using var server = new FeedServer((200, reply));
        string error = null;
        Start(feed, server.Host, ok => error = "success " + ok, e => error = e);
        Pump(() => error != null);

        Assert.Equal(expected, error);
    }

    /// <summary>
    /// Maps a feed name to its feed class and adapts that feed's callbacks to one success and one
    /// error callback. An unknown name starts no request, so the pump waits out its full timeout.
    /// </summary>
    private static void Start(string feed, string host, Action<string> onSuccess, Action<string> onError)
    {
        var data = new MobileAuthenticationViewsManager.RegisterData { Email = "a@poker.example", Login = "Ace77", Pass = "pw 1", RePass = "pw 1" };
        switch (feed)
        {
            case "maintenance":
                new MaintenanceFeed(host, 3000).RequestFeedDataAsync(i => { if (i.Error != null) onError(i.Error); else onSuccess(i.End.ToString()); });
                break;
            case "new_guest":
                new NewGuestAccountFeed(host, 3000).RequestAsync((l, p, h) => onSuccess(l), (s, c, m) => onError(m));
                break;
            case "validate":
                new NewAccountValidationFeed(host, 3000).RequestAsync(onSuccess, onError, data.Email, data.Pass);
                break;
            case "register":
                new GDRegistrationFeed(host, 3000).RequestAsync(onSuccess, onError, data);
                break;
            case "remind":
                new PasswordRemindFeed(host, 3000).RequestAsync(onSuccess, (c, m) => onError(m), data.Login);
                break;
        }
    }

    [Fact]
    public void PlayerFeedsReadOnePlayerPerElement()
    {
        // The second player's best hand is empty, which reads back as an empty string ("9 ").
        using var server = new FeedServer((200, Reply(
            "<player><playerId>5</playerId><nick>Ann</nick><avatar_url>http://a/5.png</avatar_url><poker_best_winning_hand>AsKsQsJsTs</poker_best_winning_hand></player>" +
            "<player><playerId>9</playerId><nick>Bob</nick><avatar_url>http://a/9.png</avatar_url><poker_best_winning_hand></poker_best_winning_hand></player>")));
        List<BasicPlayerInfo> infos = null;
        List<BasicPlayersResults> results = null;
        new PlayerInfoDataFeed(server.Host, 3000).RequestFeedDataAsync(new List<int> { 5, 9 }, list => infos = list);
        new PlayersResultsDataFeed(server.Host, 3000).RequestFeedDataAsync(new List<int> { 5, 9 }, list => results = list);
        Pump(() => infos != null && results != null);

        Assert.Equal(new[] { "5 Ann http://a/5.png", "9 Bob http://a/9.png" }, infos.ConvertAll(i => i.PlayerID + " " + i.Nick + " " + i.AvatarURL));
        Assert.Equal(new[] { "5 AsKsQsJsTs", "9 " }, results.ConvertAll(r => r.PlayerID + " " + r.BestHand));
        // Each requested id becomes its own playerId pair, in list order.
        Assert.Contains("playerId=5&playerId=9", server.RawQueries[0]);
    }

    [Fact]
    public void QueryIsSignedWithMd5OfPairsAndSecret()
    {
        using var server = new FeedServer((200, Reply("<ok>1</ok>")));
        new KeepAliveSessionFeed(server.Host, 3000).RequestAsync(42, "S/1");
        Pump(() => server.RawQueries.Count > 0);

        // The signed text joins the pairs sorted by key, with no separators and with unescaped
        // values (S/1). The secret is appended and the result hashed with MD5 in lowercase hex. On
        // the wire the value is escaped (S%2F1) and sig comes last.
        string unsigned = "action=keep_alivegame_number=3000mode=xmlplayerId=42sid=S/1";
        string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(unsigned + "GDAPI_SECRET_PLACEHOLDER"))).ToLowerInvariant();
        Assert.Equal("action=keep_alive&game_number=3000&mode=xml&playerId=42&sid=S%2F1&sig=" + expected, server.RawQueries[0]);
    }

    // The reminder's feed retries a failed request once.
    [Theory]
    [InlineData(1, "Mail sent")]
    [InlineData(2, "error Connection failed")]
    public void AFailedRequestIsRetriedBeforeTheFeedGivesUp(int failures, string expected)
    {
        // With one failure the retry gets the 200 reply. With two, both attempts hit a 500 and the
        // reply behind them is never fetched.
        var replies = new List<(int, string)>();
        for (int i = 0; i < failures; i++) replies.Add((500, "down"));
        replies.Add((200, Reply("<message>Mail sent</message>")));
        using var server = new FeedServer(replies.ToArray());
        string result = null;
        Start("remind", server.Host, ok => result = ok, error => result = "error " + error);
        Pump(() => result != null);
        // Extra frames for 0.2 s give a second retry time to show up, and the count of two proves
        // that none came.
        Pump(() => false, 0.2);

        Assert.Equal(expected, result);
        Assert.Equal(2, server.Queries.Count);
    }
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The program started as the README starts it: host's Program.Run loads "GameMobile" and takes commands.
public class StartTests
{
    private static string Start(string xmlHost, string commands)
    {
        Environment.SetEnvironmentVariable("POKER_XML_HOST", xmlHost);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid()));
        UnityEngine.PlayerPrefs.Reload();
        var output = new StringWriter();
        Program.Run(new StringReader(commands), output);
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
}

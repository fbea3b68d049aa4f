/*
 * Each test hands WithServer a script of wait, click, type and show commands, sometimes with a
 * callback that first sets up the server's accounts or settings. The screens it returns are read
 * through Shows in the order of the script's show commands, and the string constants are shared
 * script fragments.
 */
using System;
using System.IO;
using Xunit;

// Login, registration, the password reminder, Facebook, the guest's transfer, logout and the network, from the start.
public partial class StartTests
{
    /// <summary>
    /// ToRegister opens the registration form from the first screen. Register fills it with
    /// matching passwords, submits, and confirms the profile step.
    /// </summary>
    private const string ToRegister = "wait 3\nclick garvotiaLoginButton\nwait 1\n";
    private const string Register = "type email ann@example.com\ntype pass secret1\ntype rePass secret1\nclick register\nwait 2\nclick CustomizeProfile(Clone)/registerButton\nwait 5\n";

    [Fact]
    public void RegistrationShowsABadFieldsWarningThenReachesTheDashboard()
    {
        // The first submit uses two different passwords, so the first screen shows the mismatch
        // warning and no nickname field yet. The Register fragment then reaches a dashboard with
        // 10,000 chips.
        var shows = Shows(WithServer(ToRegister + "type email ann@example.com\ntype pass secret1\ntype rePass secret2\nclick register\nwait 1\nshow\n" + Register + "show\nquit\n"));

        Assert.Contains("rePassWarning  \"Passwords do not match\"", shows[0]);
        Assert.DoesNotContain("nick  [input", shows[0]);
        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[1]);
    }

    [Fact]
    public void ThePasswordReminderAnswersForAKnownAccount()
    {
        // The callback creates the account, with its email, before the script runs, so the
        // reminder finds it.
        string screen = WithServer(ToRegister + "click Register(Clone)/login\nwait 1\nclick forgotButton\nwait 1\ntype nickOrEmail ann\nclick remindButton\nwait 2\nshow\nquit\n",
            server => server.State.Create("ann", "secret1", false, "ann@example.com"));

        Assert.Contains("\"A reminder was sent to ann@example.com\"", screen);
    }

    [Fact]
    public void FacebookLoginReachesTheDashboardAndLogoutReturnsToTheChoiceWithNoException()
    {
        // the News tab binds the CRM card there: the first commit's CrmView.OnDestroy throws for a card never shown
        var log = new StringWriter();
        var console = UnityEngine.Debug.Output;
        // The log goes into a StringWriter so logged exceptions can be searched, and the finally
        // block restores the console writer even when the run throws.
        UnityEngine.Debug.Output = log;
        string[] shows;
        try
        {
            shows = Shows(WithServer("wait 3\nclick fbLoginButton\nwait 5\nshow\nclick buttonPrefab(Clone)#1\nwait 1\nclick settingsButton\nwait 1\nclick socialSettingsButton\nwait 1\nclick anchor6/settingButtonPrefab(Clone)/button\nwait 3\nshow\nquit\n"));
        }
        finally
        {
            UnityEngine.Debug.Output = console;
        }

        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[0]);
        // After logout the second screen shows fbLoginButton again.
        Assert.Contains("fbLoginButton  [button]", shows[1]);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Theory]
    [InlineData("click garvotiaLoginButton\nwait 1\n" + Register)]
    [InlineData("click fbLoginButton\nwait 5\n")]
    public void AGuestWhoConnectsAnAccountKeepsTheGuestsMoney(string connect)
    {
        // the sit-and-go's entry (1,000) leaves the guest 9,000; a new account would have 10,000
        string screen = WithServer(Guest + "click buttonPrefab(Clone)#3\nwait 1\nclick bigSitAndGoButton\nwait 1\nclick registerButton\nwait 2\n" +
            "click specialButtonPrefab(Clone)/button\nwait 3\n" + connect + "show\nquit\n", server => server.Settings.SitAndGoStartMs = 600000);

        Assert.Contains("gamechipsAnimatedCounter  \"9,000\"", screen);
        Assert.DoesNotContain("\"Connect\"", screen);
    }

    [Fact]
    public void ALostNetworkShowsTheNoNetworkViewUntilItComesBack()
    {
        // While offline, a refresh still shows the no-network message; after online, a refresh
        // reaches the dashboard.
        var shows = Shows(WithServer(Guest + "offline\nwait 3\nclick refresh\nwait 1\nshow\nonline\nclick refresh\nwait 4\nshow\nquit\n"));

        Assert.Contains("message  \"No internet connection. Check your network and try again.\"", shows[0]);
        Assert.Contains("gamechipsAnimatedCounter  \"10,000\"", shows[1]);
    }
}

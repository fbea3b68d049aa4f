using System;
using System.IO;
using UnityEngine;

// Appends warnings, errors and exceptions (from Debug and from explicit HandleLog calls), with the session
// they happened in, to application.log under Application.persistentDataPath; one entry:
// "<UTC time> <LogType> login=<login> room=<vl room> aff=<aff> new_user=<info> locale=<locale> tz=<tz> | <message>\n<stack>"
public class ApplicationLogger : Singleton<ApplicationLogger>
{
    private const string LOG_FILE = "application.log";

    private string _session = "login= room=0 aff=0 new_user=0 locale= tz=";
    private bool _subscribed;

    public void Initialize(string login, uint virtualLobbyRoom, int affiliateID, uint newUserInfo, string localeChain, string timeZone)
    {
        _session = "login=" + login + " room=" + virtualLobbyRoom + " aff=" + affiliateID + " new_user=" + newUserInfo + " locale=" + localeChain + " tz=" + timeZone;
        if (!_subscribed)
        {
            Application.logMessageReceived += HandleLog;
            _subscribed = true;
        }
    }

    public void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Log)
        {
            return;
        }
        string entry = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + type + " " + _session + " | " + condition + "\n" + stackTrace + "\n";
        try
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, LOG_FILE), entry);
        }
        catch (IOException)
        {
            Console.Error.Write(entry);
        }
    }

    public override void OnDestroy()
    {
        if (_subscribed)
        {
            Application.logMessageReceived -= HandleLog;
        }
        base.OnDestroy();
    }
}

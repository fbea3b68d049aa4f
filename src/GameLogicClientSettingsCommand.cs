/*
 * Handles client settings in both directions. Execute applies settings pushed from the server, and
 * the two Format methods build outgoing requests. Both the incoming path and FormatSetSettings
 * copy the mute flags into LocalClientSettingsService, so local audio follows the latest settings
 * seen.
 */
using Newtonsoft.Json;

public static class GameLogicClientSettingsCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        SerializeSettings settings = JsonConvert.DeserializeObject<SerializeSettings>(payload);
        Singleton<ClientSettingsService>.Instance.InitializeSettings(settings.UnityWeb);
        UpdateMusicSettings(settings.UnityWeb);
    }

    public static void FormatGetSettings(out string command, out string payload)
    {
        command = "get_client_settings";
        payload = string.Empty;
    }

    public static void FormatSetSettings(ClientSettings settings, out string command, out string payload)
    {
        SerializeSettings serializeSettings = new SerializeSettings();
        serializeSettings.UnityWeb = settings;
        command = "set_client_settings";
        // The settings are nested under a UnityWeb property, which is the same wrapper shape that
        // Execute deserializes.
        payload = JsonConvert.SerializeObject(serializeSettings);
        // Mute flags are applied locally as soon as the request is built, without waiting for a
        // server reply.
        UpdateMusicSettings(settings);
    }

    private static void UpdateMusicSettings(ClientSettings settings)
    {
        Singleton<LocalClientSettingsService>.Instance.MuteMusic = settings.MuteMusic;
        Singleton<LocalClientSettingsService>.Instance.MuteSound = settings.MuteSound;
    }

    private class SerializeSettings
    {
        public ClientSettings UnityWeb = new ClientSettings();
    }
}

/// <summary>
/// Сервис получения клиентских настроек.
/// </summary>
public class ClientSettingsService : Singleton<ClientSettingsService>
{
    // Флаг - выполнена ли первая инициализация из сервера.
    private bool _initializedFromServer;

    /// <summary>
    /// Each setting is held in an observable field so views can react to changes. Until a settings
    /// object is applied, these hold their type defaults, except OpenTablesCount, which starts at
    /// 1. SetSettings overwrites all fifteen.
    /// </summary>
    public ObservableField<bool> MuteSound = new ObservableField<bool>();
    public ObservableField<bool> MuteMusic = new ObservableField<bool>();
    public ObservableField<bool> Deck4Color = new ObservableField<bool>();
    public ObservableField<bool> AutoSwitch = new ObservableField<bool>();
    public ObservableField<bool> AutoStakes = new ObservableField<bool>();
    public ObservableField<bool> AutoTopUp = new ObservableField<bool>();
    public ObservableField<bool> AutoRebuy = new ObservableField<bool>();
    public ObservableField<int> OpenTablesCount = new ObservableField<int>(1);
    public ObservableField<int> StakesHoldem = new ObservableField<int>();
    public ObservableField<int> StakesOmaha = new ObservableField<int>();
    public ObservableField<bool> HSMActive = new ObservableField<bool>();
    public ObservableField<bool> LocalNotificationBonus = new ObservableField<bool>();
    public ObservableField<bool> LocalNotificationJackpotArena = new ObservableField<bool>();
    public ObservableField<bool> LocalNotificationMission = new ObservableField<bool>();
    public ObservableField<bool> LocalNotificationTournament = new ObservableField<bool>();

    /// <summary>
    /// Задать начальные значения.
    /// </summary>
    /// <param name="muteSound"></param>
    /// <param name="muteMusic"></param>
    public void Initialize(bool muteSound, bool muteMusic)
    {
        // Applying a fresh ClientSettings first resets every field to that class's defaults, for
        // example Deck4Color true and StakesHoldem 2. The two mute flags are assigned afterwards,
        // so the passed values win over the defaults' false.
        SetSettings(new ClientSettings());

        MuteSound.Value = muteSound;
        MuteMusic.Value = muteMusic;
    }

    /// <summary>
    /// Запросить настройки с сервера.
    /// </summary>
    public void RequestSettings()
    {
        string mid;
        string data;

        // The command helper fills in the message id and payload for a get-settings request, which
        // is sent over the virtual lobby connection. This method neither waits for nor handles the
        // reply.
        GameLogicClientSettingsCommand.FormatGetSettings(out mid, out data);
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage(mid, data);
    }

    /// <summary>
    /// Инициализировать настройки.
    /// </summary>
    /// <param name="settings"></param>
    public void InitializeSettings(ClientSettings settings)
    {
        // Server values replace whatever Initialize set, including the two mute flags.
        SetSettings(settings);

        // Listeners are bound only on the first call. Local changes made before server settings
        // arrive are therefore not sent back, and repeated calls do not stack duplicate listeners.
        // On later calls SetSettings runs with the listeners already attached, so applying server
        // settings can itself trigger StoreSettings.
        if (!_initializedFromServer)
        {
            BindListeners();
            _initializedFromServer = true;
        }
    }

    /// <summary>
    /// Задать настройки.
    /// </summary>
    /// <param name="settings"></param>
    public void SetSettings(ClientSettings settings)
    {
        MuteSound.Value = settings.MuteSound;
        MuteMusic.Value = settings.MuteMusic;
        Deck4Color.Value = settings.Deck4Color;
        AutoSwitch.Value = settings.AutoSwitch;
        AutoStakes.Value = settings.AutoStakes;
        AutoTopUp.Value = settings.AutoTopUp;
        AutoRebuy.Value = settings.AutoRebuy;
        OpenTablesCount.Value = settings.OpenTablesCount;
        StakesHoldem.Value = settings.StakesHoldem;
        StakesOmaha.Value = settings.StakesOmaha;
        HSMActive.Value = settings.HSMActive;
        LocalNotificationBonus.Value = settings.LocalNotificationBonus;
        LocalNotificationJackpotArena.Value = settings.LocalNotificationJackpotArena;
        LocalNotificationMission.Value = settings.LocalNotificationMission;
        LocalNotificationTournament.Value = settings.LocalNotificationTournament;
    }

    /// <summary>
    /// Привязать слушателей к фильдам моделей данных.
    /// </summary>
    private void BindListeners()
    {
        // Each listener ignores the changed value and resends the whole settings snapshot, so a
        // change to any one field sends all fifteen values.
        MuteSound.AddListener(value => StoreSettings(), false);
        MuteMusic.AddListener(value => StoreSettings(), false);
        Deck4Color.AddListener(value => StoreSettings(), false);
        AutoSwitch.AddListener(value => StoreSettings(), false);
        AutoStakes.AddListener(value => StoreSettings(), false);
        AutoTopUp.AddListener(value => StoreSettings(), false);
        AutoRebuy.AddListener(value => StoreSettings(), false);
        OpenTablesCount.AddListener(value => StoreSettings(), false);
        StakesHoldem.AddListener(value => StoreSettings(), false);
        StakesOmaha.AddListener(value => StoreSettings(), false);
        HSMActive.AddListener(value => StoreSettings(), false);
        LocalNotificationBonus.AddListener(value => StoreSettings(), false);
        LocalNotificationJackpotArena.AddListener(value => StoreSettings(), false);
        LocalNotificationMission.AddListener(value => StoreSettings(), false);
        LocalNotificationTournament.AddListener(value => StoreSettings(), false);
    }

    /// <summary>
    /// Сохранить настройки на сервере.
    /// </summary>
    private void StoreSettings()
    {
        // The snapshot copies only the fifteen observable fields. The tab, option, view-size and
        // JackpotArenaFirstTimeShow fields keep their ClientSettings defaults, so the stored
        // settings carry those defaults rather than any server values.
        var settings = new ClientSettings
        {
            MuteSound = MuteSound.Value,
            MuteMusic = MuteMusic.Value,
            Deck4Color = Deck4Color.Value,
            AutoSwitch = AutoSwitch.Value,
            AutoStakes = AutoStakes.Value,
            AutoTopUp = AutoTopUp.Value,
            AutoRebuy = AutoRebuy.Value,
            OpenTablesCount = OpenTablesCount.Value,
            StakesHoldem = StakesHoldem.Value,
            StakesOmaha = StakesOmaha.Value,
            HSMActive = HSMActive.Value,
            LocalNotificationBonus = LocalNotificationBonus.Value,
            LocalNotificationJackpotArena = LocalNotificationJackpotArena.Value,
            LocalNotificationMission = LocalNotificationMission.Value,
            LocalNotificationTournament = LocalNotificationTournament.Value
        };

        string mid;
        string data;

        // The set-settings command turns the snapshot into the message id and payload sent over
        // the lobby connection.
        GameLogicClientSettingsCommand.FormatSetSettings(settings, out mid, out data);
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage(mid, data);
    }
}

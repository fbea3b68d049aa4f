/// <summary>
/// Клиентские настройки.
/// </summary>
public class ClientSettings
{
    /// <summary>
    /// Отключен ли звук.
    /// </summary>
    public bool MuteSound;

    /// <summary>
    /// Отключить ли музыку.
    /// </summary>
    public bool MuteMusic;

    /// <summary>
    /// Включена ли автоматическая покупка?
    /// </summary>
    public bool AutoRebuy;

    /// <summary>
    /// Включено ли автоматическое пополнение?
    /// </summary>
    public bool AutoTopUp;

    /// <summary>
    /// Выбранный сегмент для левого экрана.
    /// </summary>
    public int TabLeftViewContent;

    /// <summary>
    /// Выбранный сегмент для правого экрана.
    /// </summary>
    public int TabRightViewContent;

    /// <summary>
    /// 4-х цвеная колода.
    /// </summary>
    public bool Deck4Color = true;

    /// <summary>
    /// Автоматическое переключение столов
    /// </summary>
    public bool AutoSwitch = true;

    /// <summary>
    /// Автоматический выбор ставок
    /// </summary>
    public bool AutoStakes = true;

    /// <summary>
    /// Количество открытых столов
    /// </summary>
    public int OpenTablesCount = 1;

    /// <summary>
    /// Выбранные ставки холдема
    /// </summary>
    public int StakesHoldem = 2;

    /// <summary>
    /// Выбранные ставки омахи
    /// </summary>
    public int StakesOmaha = 2;

    /// <summary>
    /// Defaults to true; ClientSettingsService copies it from the server and sends it back.
    /// </summary>
    public bool HSMActive = true;

    /// <summary>
    /// ClientSettingsService neither reads nor sends this field, so the settings it builds always
    /// carry false here.
    /// </summary>
    public bool JackpotArenaFirstTimeShow;


    /// <summary>
    /// Глазики в левом экране
    /// </summary>
    public int[] TabLeftActiveOptions = new int[0];

    /// <summary>
    /// Глазики в правом экране
    /// </summary>
    public int[] TabRightActiveOptions = new int[0];

    /// <summary>
    /// Размер левого экрана
    /// </summary>
    public int TabLeftViewSize = 1;

    /// <summary>
    /// Размер правого экрана
    /// </summary>
    public int TabRightViewSize = 1;

    /// <summary>
    /// Not handled by ClientSettingsService; the settings it sends always carry an empty array
    /// here.
    /// </summary>
    public int[] ActivatedOptions = new int[0];

    /// <summary>
    /// The four notification flags default to on and are copied both ways by ClientSettingsService.
    /// </summary>
    public bool LocalNotificationBonus = true;

    public bool LocalNotificationJackpotArena = true;

    public bool LocalNotificationMission = true;

    public bool LocalNotificationTournament = true;
}

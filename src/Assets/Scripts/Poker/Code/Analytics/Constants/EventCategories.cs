/// <summary>
/// Fixed category strings for analytics events. They are compile-time constants, so callers build
/// the values into their own code, and changing a string changes what every rebuilt sender reports.
/// </summary>
public static class EventCategories
{
    #region Constants

    public const string PRELOADER = "preloader";
    public const string GAME_PREPARATION = "game_preparation";
    public const string SHOP = "shop";
    public const string GAME = "game";
    public const string SETTINGS = "settings";
    public const string VIEW = "view";
    public const string GAME_STOP = "game_stop";
    public const string UI = "ui";
    public const string DEBUG = "debug";
    public const string SOCIAL = "social";
    public const string BONUS = "bonus";
    public const string TUTORIAL = "tutorial";

    #endregion
}

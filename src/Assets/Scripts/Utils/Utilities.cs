/*
 * Static helpers for number and money formatting, player level math and small Unity conveniences.
 * Digits are formatted with the invariant culture, so the output does not change with the player's
 * language. XP feeds the level search, and both feed the progress fraction.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using VCLocalization;

public static class Utilities
{
    public enum FactorNotTrimmedMode
    {
        NONE,
        EXPLICIT_ZERO_AFTER_PERIOD
    }

    private static readonly string[] _shortUnits = { "", "K", "M", "B", "T" };

    // Player level: level n starts at LEVEL_BASE_XP * (2^(n-1) - 1) XP; XP = games played * XP_PER_GAME + turnover / XP_TURNOVER_DIVISOR.
    private const long LEVEL_BASE_XP = 1000;
    private const long XP_PER_GAME = 10;
    private const long XP_TURNOVER_DIVISOR = 100;

    public static CultureInfo GetCultureInfo()
    {
        try
        {
            // A null current language falls back to "en", and an unknown culture name falls back
            // to the invariant culture.
            return CultureInfo.GetCultureInfo(LocalizationManager.CurrentLanguage ?? "en");
        }
        catch (CultureNotFoundException)
        {
            return CultureInfo.InvariantCulture;
        }
    }

    public static string FormatMoneyShort(long value, string unitPrefix = "", string unitSuffix = "")
    {
        long abs = Math.Abs(value);
        int unit = 0;
        decimal scaled = abs;
        // Divides by 1000 until the value is below 1000 or the last unit, T, is reached.
        while (scaled >= 1000 && unit < _shortUnits.Length - 1)
        {
            scaled /= 1000;
            unit++;
        }
        // Truncates to one decimal rather than rounding: 1,234,567 becomes 1.234567 after two
        // steps, then 1.2, giving "1.2M"; 1,999 gives "1.9K".
        scaled = Math.Floor(scaled * 10) / 10;
        string number = (value < 0 ? "-" : "") + scaled.ToString("0.#", CultureInfo.InvariantCulture);
        return unit == 0 ? number : number + unitPrefix + _shortUnits[unit] + unitSuffix;
    }

    public static string FormatMoneyDelimiter(long value, string currency = "undefined")
    {
        string number = value.ToString("#,0", CultureInfo.InvariantCulture);
        // "undefined" and the empty string both mean no currency; 1234567 with "GC" gives
        // "1,234,567 GC".
        return currency == "undefined" || string.IsNullOrEmpty(currency) ? number : number + " " + currency;
    }

    public static string FormatMoneyDelimiter(this long value)
    {
        return FormatMoneyDelimiter(value, "undefined");
    }

    public static string FormatPercent(int part, int total)
    {
        if (total <= 0)
        {
            return "-";
        }
        // Math.Round rounds halves to even, so 1 of 8 gives "12%" and 3 of 8 gives "38%".
        return (int)Math.Round(100.0 * part / total) + "%";
    }

    public static string FormatFactor(int numerator, int denominator, FactorNotTrimmedMode mode)
    {
        if (denominator <= 0)
        {
            return "-";
        }
        // The ratio is rounded to one decimal first; 6/2 then prints "3" in NONE mode and "3.0"
        // with EXPLICIT_ZERO_AFTER_PERIOD.
        double factor = Math.Round((double)numerator / denominator, 1);
        string format = mode == FactorNotTrimmedMode.EXPLICIT_ZERO_AFTER_PERIOD ? "0.0" : "0.#";
        return factor.ToString(format, CultureInfo.InvariantCulture);
    }

    public static string FormatVipBonusFactor(float factor)
    {
        return "x" + factor.ToString("0.##", CultureInfo.InvariantCulture);
    }

    public static string GetVipBonusTicketIDS(string arena)
    {
        // A null arena yields just the prefix; otherwise the name is uppercased, so "bronze" ends
        // in _BRONZE.
        return "IDS_MOBILE_VIP_TICKET_" + (arena ?? string.Empty).ToUpperInvariant();
    }

    public static bool IsCorrectPrize(TournamentPrizeType prizeType)
    {
        switch (prizeType)
        {
            case TournamentPrizeType.ETP_GAME_CHIPS:
            case TournamentPrizeType.ETP_VIP_GOLD:
            case TournamentPrizeType.ETP_POKER_TICKET_BRONZE_ARENA:
            case TournamentPrizeType.ETP_POKER_TICKET_SILVER_ARENA:
            case TournamentPrizeType.ETP_POKER_TICKET_GOLDEN_ARENA:
            case TournamentPrizeType.ETP_VIP_POINTS:
            case TournamentPrizeType.ETP_BUYIN:
                return true;
            default:
                return false;
        }
    }

    public static long CalculatePlayerXP(int gamesPlayed, long moneyWon, long moneyLost)
    {
        // Both money totals count by absolute value, so losses add XP like wins: 20 games, 5000
        // won and -3000 lost give 200 + 8000 / 100 = 280.
        return gamesPlayed * XP_PER_GAME + (Math.Abs(moneyWon) + Math.Abs(moneyLost)) / XP_TURNOVER_DIVISOR;
    }

    public static int CalculatePlayerLevel(int gamesPlayed, long moneyWon, long moneyLost)
    {
        long xp = CalculatePlayerXP(gamesPlayed, moneyWon, moneyLost);
        int level = 1;
        // Levels 1 to 4 start at 0, 1000, 3000 and 7000 XP, so 280 XP stays at level 1 and 3500 XP
        // stops at level 3.
        while (LevelStartXP(level + 1) <= xp)
        {
            level++;
        }
        return level;
    }

    public static double CalculateNextLevelProgress(int gamesPlayed, long moneyWon, long moneyLost)
    {
        long xp = CalculatePlayerXP(gamesPlayed, moneyWon, moneyLost);
        int level = CalculatePlayerLevel(gamesPlayed, moneyWon, moneyLost);
        long start = LevelStartXP(level);
        // 3500 XP at level 3 gives (3500 - 3000) / (7000 - 3000) = 0.125.
        return (double)(xp - start) / (LevelStartXP(level + 1) - start);
    }

    private static long LevelStartXP(int level)
    {
        // The shift is capped at 40 so 1L << n stays inside long; level 1 starts at 0.
        return LEVEL_BASE_XP * ((1L << Math.Min(level - 1, 40)) - 1);
    }

    public static int GameNumberToGG(int gameNumber)
    {
        return gameNumber / 1000;
    }

    public static void ResetTransform(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void AddEventTrigger(GameObject target, EventTriggerType eventType, UnityAction action)
    {
        var eventTrigger = target.GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = target.AddComponent<EventTrigger>();
        }
        var entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        // The event data is ignored; each call appends a new entry, so adding the same action
        // twice runs it twice.
        entry.callback.AddListener(eventData => action());
        eventTrigger.triggers.Add(entry);
    }

    public static void OpenLinkInNewWindow(string url)
    {
        if (!url.StartsWith("http://") && !url.StartsWith("https://"))
        {
            url = "http://" + url;
        }
        Application.OpenURL(url);
    }

    public static void ExecuteGarvoTiaInterface(string module, string method, string data)
    {
        // Calls the JavaScript function gd.unityGame.execute in the hosting page, with the three
        // strings as arguments.
        Application.ExternalCall("gd.unityGame.execute", module, method, data);
    }
}

/*
 * Converts between DateTime values and Unix timestamps in whole seconds, and finds local-midnight
 * day boundaries. It estimates the current server time from a recorded server and client timestamp
 * pair. It formats durations and dates as strings, some with localized units and month names. The
 * local offset is read once at type initialization, so later offset changes such as
 * daylight-saving shifts are not reflected.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class TimeUtils
{
  public static readonly long EPOCH_TICKS = new DateTime(year: 1970, month: 1, day: 1).Ticks;
  /// <summary>
  /// Local offset from UTC in seconds, e.g. 7200 at UTC+2.
  /// </summary>
  public static readonly long LOCAL_TO_UTC_DIFF = (long)new DateTimeOffset(dateTime: DateTime.Now).Offset.TotalSeconds;
  public const int SECONDS_PER_DAY = 86400;
  public const int SECOND_PER_HOUR = 3600;

  /// <summary>
  /// Set together with OurTimestamp, the local timestamp at the moment this server value was
  /// received.
  /// </summary>
  public static long ServerTimestamp;
  public static long OurTimestamp;

  public enum MonthText
  {
    IDS_JANUARY,
    IDS_FEBRUARY,
    IDS_MARCH,
    IDS_APRIL,
    IDS_MAY,
    IDS_JUNE,
    IDS_JULY,
    IDS_AUGUST,
    IDS_SEPTEMBER,
    IDS_OCTOBER,
    IDS_NOVEMBER,
    IDS_DECEMBER,
  }

  public static long GetTimestampNow()
  {
    return ConvertDateTimeToTimestamp(DateTime.UtcNow);
  }

  public static long GetLocalMidnightFromUTCTimestamp(long timestamp)
  {
    // Shifts into local time, then truncates to a whole day: with offset 7200, timestamp 86399
    // gives 93599, minus 7199 is 86400. The result is in shifted seconds, not a UTC timestamp.
    var localTime = timestamp + LOCAL_TO_UTC_DIFF;
    return localTime - localTime % SECONDS_PER_DAY;
  }

  public static bool IsTheSameDay(long first, long second)
  {
    return GetLocalMidnightFromUTCTimestamp(timestamp: first) ==
           GetLocalMidnightFromUTCTimestamp(timestamp: second);
  }

  public static long GetCurrentServerTime()
  {
    // Adds locally elapsed seconds to the server value: server 1000, recorded locally at 900, now
    // 960 gives 1060.
    return ServerTimestamp + (GetTimestampNow() - OurTimestamp);
  }

  public static long ConvertDateTimeToTimestamp(DateTime date)
  {
    // There are 10,000,000 ticks per second; integer division drops the sub-second part. The
    // date's Kind is ignored, so a local DateTime yields a shifted value.
    return (date.Ticks - EPOCH_TICKS) / 10000000;
  }
  
  public static DateTime ConvertTimestampToLocalDateTime(long timestamp)
  {
    return new DateTime(1970, 1, 1, 0, 0, 0,
      DateTimeKind.Utc).Add(TimeSpan.FromSeconds(timestamp)).ToLocalTime();
  }

  /// <summary>
  /// Turns UTC timestamp to UTC timestamp + diff between local timezone and UTC.
  /// </summary>
  public static long ConvertUtcTimestampToLocal(long timestamp)
  {
    return timestamp + LOCAL_TO_UTC_DIFF;
  }

  public static long GetTimestampNowMidnight()
  {
    return GetLocalMidnightFromUTCTimestamp(timestamp: (DateTime.UtcNow.Ticks - EPOCH_TICKS) / 10000000);
  }

  public static long AddDaysToTimestamp(long timestamp, int days)
  {
    return timestamp + days * SECONDS_PER_DAY;
  }

  public static string ConvertTimestampToDateFormat(long timestamp)
  {
    // Formats a duration; hours do not wrap at 24, so 90061 gives "25:01:01". Padding only adds a
    // zero below 10.
    var secs = timestamp % 60;
    var strSecs = (secs < 10 ? "0" : string.Empty) + secs;

    var mins = timestamp / 60 % 60;
    var strMins = (mins < 10 ? "0" : string.Empty) + mins;

    var hrs = timestamp / 3600;
    var strHrs = (hrs < 10 ? "0" : string.Empty) + hrs;

    return strHrs + ":" + strMins + ":" + strSecs;
  }

  public static string ConvertTimestampToHoursAndMinutes(long timestamp)
  {
    // Drops seconds: 3725 gives "01:02".
    var mins = timestamp / 60 % 60;
    var strMins = (mins < 10 ? "0" : string.Empty) + mins;

    var hrs = timestamp / 3600;
    var strHrs = (hrs < 10 ? "0" : string.Empty) + hrs;

    return strHrs + ":" + strMins;
  }

  public static string ConvertTimestampToSignificantParts(long timestamp)
  {
    var secs = timestamp % 60;
    var mins = timestamp / 60 % 60;
    // Hours wrap at 24 here because whole days are shown separately.
    var hrs = timestamp / 3600 % 24;
    var days = timestamp / 86400;

    // Only the two largest units are shown: 3725 gives 1 hour 2 minutes, and seconds are dropped.
    if (days == 0 && hrs == 0 && mins == 0)
    {
      string seconds = LocalizationManager.GetText("IDS_FORMAT_TIME_SECONDS");
      return secs + seconds;
    }
    
    if (days == 0 && hrs == 0)
    {
      string minutes = LocalizationManager.GetText("IDS_FORMAT_TIME_MINUTES");
      string seconds = LocalizationManager.GetText("IDS_FORMAT_TIME_SECONDS");
      return mins + minutes + " " + secs + seconds;
    }

    if (days == 0)
    {
      string hours = LocalizationManager.GetText("IDS_FORMAT_TIME_HOURS");
      string minutes = LocalizationManager.GetText("IDS_FORMAT_TIME_MINUTES");
      return hrs + hours + " " + mins + minutes;  
    }
    
    string strDays = LocalizationManager.GetText("IDS_FORMAT_TIME_DAYS");
    string strHrs = LocalizationManager.GetText("IDS_FORMAT_TIME_HOURS");
    return days + strDays + " " + hrs + strHrs;
  }

  public static string GetDayMonthDate(DateTime date)
  {
    CultureInfo culture = Utilities.GetCultureInfo();
    // Keeps only day and month letters and separators: "M/d/yyyy" becomes "M/d/", and the trailing
    // slash is trimmed below.
    var regex = new Regex("[^dM/. -]");
    var datePattern = culture.DateTimeFormat.ShortDatePattern;
    datePattern = regex.Replace(input: datePattern, replacement: string.Empty);
    // At most one separator character is trimmed from each end.
    if (datePattern.StartsWith("/") || datePattern.StartsWith("-") || datePattern.StartsWith("."))
    {
      datePattern = datePattern.Substring(1, datePattern.Length - 1);
    }

    if (datePattern.EndsWith("/") || datePattern.EndsWith("-") || datePattern.EndsWith("."))
    {
      datePattern = datePattern.Substring(0, datePattern.Length - 1);
    }
    
    return date.ToString(datePattern, culture);
  }

  public static string GetDayFullMonthDate(DateTime date)
  {
    // A new DateTimeFormatInfo is culture-independent, so "M" gives a "MMMM dd" string such as
    // "January 05", and the day is matched by the end-anchored pattern below.
    string formattedDate = date.ToString("M", new DateTimeFormatInfo());
    // Month 1 maps to IDS_JANUARY; the enum name is the localization key.
    string monthText =
      LocalizationManager.GetText(((MonthText)(date.Month - 1)).ToString()).ToUpper();
    Match match = Regex.Match(formattedDate, "^\\d");
    if (match.Success)
    {
      return match.Value + " " + monthText;
    }

    match = Regex.Match(formattedDate, "(\\d+)$");
    if (match.Success)
      return monthText + " " + match.Value;
    return formattedDate;
  }

  public static int GetNormalizedDayOfWeek(DayOfWeek dayOfWeek)
  {
    // Monday becomes 0 and Sunday 6.
    return dayOfWeek == DayOfWeek.Sunday ? 6 : (int)dayOfWeek - 1;
  }
}

/*
 * Applies the progressive daily bonus status from the server to the dashboard's
 * ProgressiveBonusModel and schedules local notifications for it. ParseProgressiveBonusStatus
 * copies the days claimed and the ready timestamp, rebuilds the week's prize list, sets the ready
 * flag and raises BonusStatusReady. It then schedules one notification at the ready time and three
 * reminders after it, each with a randomly chosen localized text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public static class GameLogicProgressiveBonusCommand
{
    public const int CONFIG_VERSION = 1;

    public static void Execute(Connection connection, string command, string payload)
    {
        PlayerProgressiveBonusStatus status = JsonConvert.DeserializeObject<PlayerProgressiveBonusStatus>(payload);
        ParseProgressiveBonusStatus(status, Singleton<DashboardModelsContainer>.Instance.ProgressiveBonusModel);
    }

    private static void ParseProgressiveBonusStatus(PlayerProgressiveBonusStatus status, ProgressiveBonusModel model)
    {
        model.DaysClaimed.Value = status.days_claimed;
        model.BonusReadyTimestamp.Value = status.bonus_ready_timestamp;
        // The prize list is cleared before it is refilled, so it mirrors only this payload.
        model.WeekPrizes.Clear();
        foreach (PlayerProgressiveBonusPrize prize in status.week_prizes)
        {
            ProgressiveBonusPrizeModel prizeModel = new ProgressiveBonusPrizeModel();
            prizeModel.Value = prize.value;
            // "gc" maps to game chips and "random" to a random prize; any other type, including a
            // missing one, becomes EPBPT_UNKNOWN.
            switch (prize.type)
            {
                case "gc":
                    prizeModel.Type = ProgressiveBonusPrizeModelType.EPBPT_GAMECHIPS;
                    break;
                case "random":
                    prizeModel.Type = ProgressiveBonusPrizeModelType.EPBPT_RANDOM;
                    break;
                default:
                    prizeModel.Type = ProgressiveBonusPrizeModelType.EPBPT_UNKNOWN;
                    break;
            }
            model.WeekPrizes.Add(prizeModel);
        }
        // BonusReady is set after the prizes are rebuilt, so BonusStatusReady listeners see the
        // full week.
        model.BonusReady.Value = status.bonus_ready;
        if (model.BonusStatusReady != null)
        {
            model.BonusStatusReady.Invoke();
        }

        MobileNotificationsManager notifications = Singleton<MobileNotificationsManager>.Instance;
        notifications.ScheduleLocalNotification("daily_bonus", GetBonusTranslation(false), status.bonus_ready_timestamp, LocalNotificationType.BONUS);
        // Reminder offsets are in seconds: 86400 is 24 hours, 259200 is 72 hours and 604800 is 168
        // hours after the bonus is ready, matching the ids.
        notifications.ScheduleLocalNotification("daily_bonus_reminder_24h", GetBonusTranslation(true), status.bonus_ready_timestamp + 86400L, LocalNotificationType.BONUS);
        notifications.ScheduleLocalNotification("daily_bonus_reminder_72h", GetBonusTranslation(true), status.bonus_ready_timestamp + 259200L, LocalNotificationType.BONUS);
        notifications.ScheduleLocalNotification("daily_bonus_reminder_168h", GetBonusTranslation(true), status.bonus_ready_timestamp + 604800L, LocalNotificationType.BONUS);
    }

    /// <summary>
    /// Picks uniformly among three notification keys or four reminder keys, because Random.Range
    /// with ints excludes its upper bound.
    /// </summary>
    private static string GetBonusTranslation(bool reminder)
    {
        string[] notificationKeys = new string[]
        {
            "IDS_MOBILE_PROGRESSIVE_BONUS_NOTIFICATION_1",
            "IDS_MOBILE_PROGRESSIVE_BONUS_NOTIFICATION_2",
            "IDS_MOBILE_PROGRESSIVE_BONUS_NOTIFICATION_3"
        };
        string[] reminderKeys = new string[]
        {
            "IDS_MOBILE_PROGRESSIVE_BONUS_REMINDER_NOTIFICATION_1",
            "IDS_MOBILE_PROGRESSIVE_BONUS_REMINDER_NOTIFICATION_2",
            "IDS_MOBILE_PROGRESSIVE_BONUS_REMINDER_NOTIFICATION_3",
            "IDS_MOBILE_PROGRESSIVE_BONUS_REMINDER_NOTIFICATION_4"
        };
        string key;
        if (reminder)
        {
            key = reminderKeys[UnityEngine.Random.Range(0, reminderKeys.Length)];
        }
        else
        {
            key = notificationKeys[UnityEngine.Random.Range(0, notificationKeys.Length)];
        }
        return LocalizationManager.GetText(key);
    }

    /// <summary>
    /// ParseProgressiveBonusStatus reads only days_claimed, bonus_ready, bonus_ready_timestamp and
    /// week_prizes from these fields.
    /// </summary>
    private class PlayerProgressiveBonusStatus
    {
        public int points;
        public int points_to_stay;
        public int points_to_advance;
        public int current_level;
        public int previous_level;
        public int days_claimed;
        public bool bonus_ready;
        public long bonus_ready_timestamp;
        /// <summary>
        /// The initializer leaves an empty list when the JSON has no week_prizes field, so the
        /// prize loop then runs zero times.
        /// </summary>
        public List<PlayerProgressiveBonusPrize> week_prizes = new List<PlayerProgressiveBonusPrize>();
    }

    private class PlayerProgressiveBonusPrize
    {
        public int value;
        public string type;
    }
}

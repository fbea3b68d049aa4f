/*
 * Applies a server list of per-arena free-ticket bonuses to several dashboard models. Each entry's
 * ready timestamp is stored in the arena model's bonus config and helps decide whether any free
 * ticket is available now. When the timestamp is still in the future, it schedules a notification
 * and two reminders. The PlayModel arena buttons and the ChooseArenaModel round are then flagged
 * for free entry, and each fires its update event. PlayModel is updated both inside
 * UpdateJackpotArenaBonus and again from Execute, using the same list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameLogicJackpotArenaBonusCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        List<JackpotArenaBonus> bonuses = JsonConvert.DeserializeObject<List<JackpotArenaBonus>>(payload);
        UpdateJackpotArenaBonus(bonuses);
        UpdatePlayModel(bonuses, Singleton<DashboardModelsContainer>.Instance.PlayModel);
        UpdateChooseArenaModel(bonuses, Singleton<DashboardModelsContainer>.Instance.ChooseArenaModel);
    }

    /// <summary>
    /// Upserts each arena's ready timestamp, so arenas missing from this payload keep their
    /// previous entry in the config.
    /// </summary>
    private static void UpdateJackpotArenaBonus(List<JackpotArenaBonus> jackpotArenaBonus)
    {
        bool freeTicket = false;
        foreach (JackpotArenaBonus bonus in jackpotArenaBonus)
        {
            var bonusTypeConfig = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.JackpotArenaBonusTypeConfig;
            if (bonusTypeConfig.ContainsKey(bonus.arena))
            {
                bonusTypeConfig[bonus.arena] = bonus.bonus_ready_timestamp;
            }
            else
            {
                bonusTypeConfig.Add(bonus.arena, bonus.bonus_ready_timestamp);
            }

            // A timestamp already in the past sets freeTicket; a single past entry is enough to
            // make the flag true for the whole list.
            if (bonus.bonus_ready_timestamp < TimeUtils.GetTimestampNow())
            {
                freeTicket = true;
            }
            else
            {
                MobileNotificationsManager notifications = Singleton<MobileNotificationsManager>.Instance;
                notifications.ScheduleLocalNotification(bonus.arena + "_jackpotArena_free_ticket", GetBonusTranslation(false), bonus.bonus_ready_timestamp, LocalNotificationType.JACKPOT_ARENA);
                // Reminder offsets are in seconds: 28800 is 8 hours and 57600 is 16 hours after
                // the ticket becomes ready, matching the id suffixes.
                notifications.ScheduleLocalNotification(bonus.arena + "_jackpotArena_free_ticket_reminder_8h", GetBonusTranslation(true), bonus.bonus_ready_timestamp + 28800L, LocalNotificationType.JACKPOT_ARENA);
                notifications.ScheduleLocalNotification(bonus.arena + "_jackpotArena_free_ticket_reminder_16h", GetBonusTranslation(true), bonus.bonus_ready_timestamp + 57600L, LocalNotificationType.JACKPOT_ARENA);
            }
        }

        Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.Active.ForceValue = true;
        UpdatePlayModel(jackpotArenaBonus, Singleton<DashboardModelsContainer>.Instance.PlayModel);
        // FreeTicketReady is set to true on every call, even when freeTicket stays false.
        Singleton<EFGamePreparation>.Instance.BankrollEventData.FreeTicket = freeTicket;
        Singleton<EFGamePreparation>.Instance.BankrollEventData.FreeTicketReady = true;
    }

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so the pick is uniform over
    /// indexes 0 to 3 of the chosen array.
    /// </summary>
    private static string GetBonusTranslation(bool reminder)
    {
        string[] notificationKeys = new string[]
        {
            "IDS_MOBILE_JACKPOT_ARENA_NOTIFICATION_1",
            "IDS_MOBILE_JACKPOT_ARENA_NOTIFICATION_2",
            "IDS_MOBILE_JACKPOT_ARENA_NOTIFICATION_3",
            "IDS_MOBILE_JACKPOT_ARENA_NOTIFICATION_4"
        };
        string[] reminderKeys = new string[]
        {
            "IDS_MOBILE_JACKPOT_ARENA_REMINDER_NOTIFICATION_1",
            "IDS_MOBILE_JACKPOT_ARENA_REMINDER_NOTIFICATION_2",
            "IDS_MOBILE_JACKPOT_ARENA_REMINDER_NOTIFICATION_3",
            "IDS_MOBILE_JACKPOT_ARENA_REMINDER_NOTIFICATION_4"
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
    /// Clears the free-entry flag on every known button first, so an arena absent from the list
    /// loses its free entry. Each listed arena's button, fetched through GetArenaButtonModel, is
    /// then flagged with its ready timestamp.
    /// </summary>
    private static void UpdatePlayModel(List<JackpotArenaBonus> jackpotArenaBonus, PlayModel model)
    {
        foreach (PlayArenaButtonModel button in model.ArenaButtons.Values)
        {
            button.CanHaveFreeEntry = false;
        }
        foreach (JackpotArenaBonus bonus in jackpotArenaBonus)
        {
            PlayArenaButtonModel button = model.GetArenaButtonModel(bonus.arena);
            button.CanHaveFreeEntry = true;
            button.FreeEntryTimestamp = bonus.bonus_ready_timestamp;
        }
        if (model.OnArenaBonusUpdated != null)
        {
            model.OnArenaBonusUpdated.Invoke();
        }
    }

    /// <summary>
    /// Free entry is tracked only on the round at index 1. It is reset, then set again if an
    /// entry's arena equals the model's ArenaName. Nothing happens while the model has no rounds.
    /// </summary>
    private static void UpdateChooseArenaModel(List<JackpotArenaBonus> jackpotArenaBonus, ChooseArenaModel model)
    {
        if (model.Rounds.Count == 0)
        {
            return;
        }
        model.Rounds[1].CanHaveFreeEntry = false;
        foreach (JackpotArenaBonus bonus in jackpotArenaBonus)
        {
            if (bonus.arena == model.ArenaName)
            {
                model.Rounds[1].CanHaveFreeEntry = true;
                model.Rounds[1].FreeEntryTimestamp = bonus.bonus_ready_timestamp;
                // The event fires only on a match, so an arena without a bonus is reset without
                // notifying listeners.
                if (model.OnArenaBonusUpdated != null)
                {
                    model.OnArenaBonusUpdated.Invoke();
                }
            }
        }
    }

    private class JackpotArenaBonus
    {
        public string arena;
        public long bonus_ready_timestamp;
    }
}

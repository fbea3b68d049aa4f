/*
 * Handles missions for the lobby. Player actions go to the server as JSON game-logic messages over
 * the virtual lobby connection, and DownloadData receives mission configs. DownloadData holds the
 * configs and, only when some mission ID is not yet in the dashboard list, fetches extra mission
 * text by REST first. UpdateMissions then merges the configs into the dashboard's mission models
 * by slot, sends completion analytics and asks CRM for promotion status when a new onboarding
 * mission appears. Init supplies the game number and language for that REST request.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class MissionService : Singleton<MissionService>
{
    /// <summary>
    /// Body of the REST request for extra mission data; the field names become the JSON keys.
    /// </summary>
    private class MissionRequestJSON
    {
        public int game_number;
        public string language;
        public string platform;
        public MissionConfig[] missions;
    }

    /// <summary>
    /// One entry of the REST reply, matched to a model by slot; only description is copied into the
    /// model.
    /// </summary>
    private class MissionExtraData
    {
        public string title;
        public string description;
        public string icon;
        public string background;
        public string glow;
        public string id;
        public int slot;
    }

    /// <summary>
    /// Read from the environment on every access, with a fixed fallback URL.
    /// </summary>
    private static string SERVICE_URL => System.Environment.GetEnvironmentVariable("POKER_MISSIONS_URL") ?? "https://poker-missions.poker-portal.example/missions/info";
    private const string _platform = "unity3d_web";
    private const string ONBOARDING_GROUP_TYPE = "onboarding";

    private int _gameNumber;
    private string _lang;
    private MissionConfigList _configs;
    /// <summary>
    /// Handle to the running extra-data request, aborted when new configs arrive.
    /// </summary>
    private Coroutine _request;

    #region Public API

    public void Init(int gameNumber, string localeChain)
    {
        _lang = localeChain;
        _gameNumber = gameNumber;
    }

    public void GetMissionInfo()
    {
        var json = JsonConvert.SerializeObject(new { request = "info", platform = _platform });
        SendMissionRequest(json);
    }

    public void MissionClientAction(string action)
    {
        var json = JsonConvert.SerializeObject(new { request = "client_action", action = action });
        SendMissionRequest(json);
    }

    public void AbortMission(int slotID)
    {
        var model = GetMissionID(slotID);
        // Progress is an integer percentage: counter 3 of target 4 gives 300 / 4 = 75. The model
        // is looked up by slot.
        var ev = Singleton<EFBonus>.Instance.CreateMissionEvent("dismiss", model.ID, model.PrizeType, model.PrizeValue, model.Counter * 100 / model.Target, model.Target);
        AnalyticsManager.Instance.Send(ev);

        var json = JsonConvert.SerializeObject(new { request = "abort", platform = _platform, slot = slotID });
        SendMissionRequest(json);
    }

    public void ClaimMissionPrize(int slotID)
    {
        var model = GetMissionID(slotID);

        // Claiming removes the pending reward reminder, and the claim event reports 0 progress.
        MobileNotificationsManager.Instance.RemoveLocalNotification("mission_reward_reminder");

        var ev = Singleton<EFBonus>.Instance.CreateMissionEvent("claim", model.ID, model.PrizeType, model.PrizeValue, 0, model.Target);
        AnalyticsManager.Instance.Send(ev);

        var json = JsonConvert.SerializeObject(new { request = "claim", platform = _platform, slot = slotID });
        SendMissionRequest(json);
    }

    public void CancelFailedMission(int slotID)
    {
        var json = JsonConvert.SerializeObject(new { request = "cancel", platform = _platform, slot = slotID });
        SendMissionRequest(json);
    }

    #endregion

    #region Private API

    private void SendMissionRequest(string data)
    {
        ConnectionManager.Instance.VirtualLobbyConnection.SendGameLogicMessage("missions_request", data);
    }

    #region Request mission data

    public void DownloadData(MissionConfigList missions)
    {
        // A request still running for earlier configs is aborted, so its reply cannot merge into
        // the new ones.
        if (_request != null)
        {
            RestApiRequest.Instance.AbortRequest(_request);
            _request = null;
        }

        _configs = missions;

        // Extra data is fetched when any mission ID is missing from the list. The loop stops at
        // the first miss, and if every ID is known the configs merge at once with no descriptions.
        var missionShouldBeDownloaded = false;
        foreach (var mission in _configs.missions)
        {
            var model = DashboardModelsContainer.Instance.MissionsModel.MissionList.Find(x => x.ID == mission.id);
            if (model == null)
            {
                missionShouldBeDownloaded = true;
                break;
            }
        }

        if (missionShouldBeDownloaded)
        {
            var request = new MissionRequestJSON()
            {
                game_number = _gameNumber,
                language = _lang,
                platform = _platform,
                missions = _configs.missions
            };

            var json = JsonConvert.SerializeObject(request);
            _request = RestApiRequest.Instance.RequestAsync(SERVICE_URL, json, ParseReadyData, null);
        }
        else
        {
            UpdateMissions(null);
        }
    }

    /// <summary>
    /// Returns false without touching the models when the reply does not parse as a list or is null
    /// or empty; _configs is then kept.
    /// </summary>
    private bool ParseReadyData(string result)
    {
        List<MissionExtraData> extraData = null;

        try
        {
            extraData = JsonConvert.DeserializeObject<List<MissionExtraData>>(result);
        }
        catch (System.Exception)
        {
            return false;
        }

        if (extraData == null || extraData.Count == 0)
        {
            return false;
        }

        UpdateMissions(extraData);
        return true;
    }

    private void UpdateMissions(List<MissionExtraData> extraData)
    {
        bool hasNewOnboardingMission = false;
        // Uses the _configs stored by DownloadData; this method clears it at the end.
        DashboardModelsContainer.Instance.MissionsModel.AbortBlockTimestamp = _configs.abort_block_timestamp;

        foreach (var mission in _configs.missions)
        {
            // Models are matched by slot, not ID, so a new mission in an occupied slot updates
            // that slot's model.
            MissionModel model =
                DashboardModelsContainer.Instance.MissionsModel.MissionList.Find(x => x.Slot == mission.slot);

            if (model == null)
            {
                model = new MissionModel();
                model.Slot = mission.slot;
            }
            else
            {
                // The complete event fires only for an existing model that was below its target
                // and now reaches it, for example stored 4/5 and incoming 5/5.
                if (mission.counter >= mission.target && model.Counter < model.Target)
                {
                    var ev = EFBonus.Instance.CreateMissionEvent("complete", mission.id, mission.prize_type, mission.prize_value, mission.counter * 100 / mission.target, mission.target);
                    AnalyticsManager.Instance.Send(ev);
                }
            }

            // The flag is raised once when an onboarding mission fills a model that was not
            // onboarding before; after the loop it triggers a single promotion status request.
            if (!hasNewOnboardingMission && mission.group == ONBOARDING_GROUP_TYPE && model.Group != ONBOARDING_GROUP_TYPE)
            {
                hasNewOnboardingMission = true;
            }

            model.Counter = mission.counter;
            model.Target = mission.target;
            model.Group = mission.group;
            model.PrizeType = mission.prize_type;
            model.PrizeValue = mission.prize_value;
            model.ID = mission.id;
            model.DeadlineTimestamp = mission.deadline_timestamp;
            model.VipPoints = mission.vip_points;
            // A mission is abortable only when its config's abortable value is 0 and the dashboard
            // model allows aborting.
            model.Abortable = mission.abortable == 0 && DashboardModelsContainer.Instance.MissionsModel.AbortMission;

            if (extraData != null)
            {
                // The description comes from the extra data entry with the same slot; without one,
                // the model keeps its previous description.
                var data = extraData.Find(x => x.slot == model.Slot);
                if (data != null)
                {
                    model.Description = data.description;
                }
            }

            UpdateMissionList(model);
        }

        if (hasNewOnboardingMission)
        {
            CrmService.Instance.RequestPromotionStatus();
        }

        _configs = null;
    }

    private MissionModel GetMissionID(int slotID)
    {
        return DashboardModelsContainer.Instance.MissionsModel.MissionList.Find(x => x.Slot == slotID);
    }

    private void UpdateMissionList(MissionModel model)
    {
        // Adds the model when its slot is new; otherwise it replaces the entry at that index
        // through the list's Update.
        var index = DashboardModelsContainer.Instance.MissionsModel.MissionList.FindIndex(x => x.Slot == model.Slot);
        if (index < 0)
        {
            DashboardModelsContainer.Instance.MissionsModel.MissionList.Add(model);
        }
        else
        {
            DashboardModelsContainer.Instance.MissionsModel.MissionList.Update(index, model);
        }
    }

    private void ShowNotification(MissionConfig newMissionConfig, MissionModel oldMissionModel)
    {
        if (oldMissionModel != null && newMissionConfig.id != oldMissionModel.ID)
        {
            if (newMissionConfig.counter > 0 && newMissionConfig.target > 0 &&
                newMissionConfig.counter >= newMissionConfig.target)
            {
                var timestamp = MobileNotificationsManager.Instance.GetLocalNotificationTimestamp("mission_reward");
                if (timestamp == null || newMissionConfig.deadline_timestamp < timestamp.Value)
                {
                    MobileNotificationsManager.Instance.ScheduleLocalNotification("mission_reward_reminder",
                        GetBonusTranslation(false), TimeUtils.GetTimestampNow() + 3600, LocalNotificationType.MISSION);
                }
            }

            if (newMissionConfig.group == "waiting")
            {
                var timestamp = MobileNotificationsManager.Instance.GetLocalNotificationTimestamp("new_mission");
                var timeToNextMission = DashboardModelsContainer.Instance.MissionsModel.TimeLeftToNextMission;
                if (timestamp == null || TimeUtils.GetTimestampNow() + timeToNextMission < timestamp.Value)
                {
                    MobileNotificationsManager.Instance.ScheduleLocalNotification("new_mission",
                        GetBonusTranslation(true), TimeUtils.GetTimestampNow() + timeToNextMission,
                        LocalNotificationType.MISSION);
                }
            }
        }
    }

    private static string GetBonusTranslation(bool newMission)
    {
        string[] missionRewardNotifications =
        {
            "IDS_MOBILE_MISSION_REWARD_NOTIFICATION_1",
            "IDS_MOBILE_MISSION_REWARD_NOTIFICATION_2",
            "IDS_MOBILE_MISSION_REWARD_NOTIFICATION_3",
            "IDS_MOBILE_MISSION_REWARD_NOTIFICATION_4"
        };

        string[] newMissionNotifications =
        {
            "IDS_MOBILE_NEW_MISSION_NOTIFICATION_1",
            "IDS_MOBILE_NEW_MISSION_NOTIFICATION_2",
            "IDS_MOBILE_NEW_MISSION_NOTIFICATION_3",
            "IDS_MOBILE_NEW_MISSION_NOTIFICATION_4"
        };

        string ids = newMission
            ? newMissionNotifications[Random.Range(0, newMissionNotifications.Length)]
            : missionRewardNotifications[Random.Range(0, missionRewardNotifications.Length)];
        return LocalizationManager.GetText(ids);
    }

    #endregion

    #endregion
}

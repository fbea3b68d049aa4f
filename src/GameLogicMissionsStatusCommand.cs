/*
 * Deserializes the missions payload and passes the whole list to MissionService.DownloadData. The
 * payload is an abort-block timestamp plus an array of mission configs, each carrying counter,
 * target, deadline, slot, prize and abortability.
 */
using Newtonsoft.Json;

public static class GameLogicMissionsStatusCommand
{
    public static void Execute(Connection connection, string command, string payload)
    {
        MissionConfigList missions = JsonConvert.DeserializeObject<MissionConfigList>(payload);
        Singleton<MissionService>.Instance.DownloadData(missions);
    }
}

public class MissionConfigList
{
    public long abort_block_timestamp;
    public MissionConfig[] missions;
}

public class MissionConfig
{
    public int counter;
    public long deadline_timestamp;
    public string group;
    public string id;
    public int slot;
    public string type;
    public string prize_type;
    public int prize_value;
    public int target;
    public int vip_points;
    public MissionAbortable abortable;
}

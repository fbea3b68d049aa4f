/*
 * Holds the mission list and the abort block time, and derives from the current server time how
 * long until the nearest deadline, the first active slot, whether aborting is allowed, and how
 * many missions can be claimed.
 */
using System;
using System.Linq;

public class MissionsModel
{
	public ObservableList<MissionModel> MissionList = new ObservableList<MissionModel>();

	public long AbortBlockTimestamp;

	public long TimeLeftToNextMission
	{
		get
		{
			// Finds the nearest future deadline plus one. For example, at time 1000 with deadlines
			// 900, 1200 and 1500, 1200 is chosen and 201 is returned. With no future deadline the
			// result is 0.
			long currentServerTime = TimeUtils.GetCurrentServerTime();
			long minDeadLine = Int64.MaxValue;
			long timeLeftToNearestMission = 0;

			foreach (var mission in MissionList)
			{
				if ((mission.DeadlineTimestamp > currentServerTime) && (minDeadLine > mission.DeadlineTimestamp))
				{
					minDeadLine = mission.DeadlineTimestamp;
					timeLeftToNearestMission = mission.DeadlineTimestamp - currentServerTime + 1;
				}
			}

			return timeLeftToNearestMission;
		}
	}

	public int FirstActiveMissionSlot
	{
		get
		{
			// Returns the slot of the first mission in list order that is neither locked nor
			// waiting, or -1 if there is none.
			var activeMission = MissionList.Find(x => x.Group != "locked" && x.Group != "waiting");
			return (activeMission != null) ? activeMission.Slot : -1;
		}
	}

	public bool AbortMission
	{
		// Aborting is allowed only once server time is strictly past the block timestamp.
		get { return TimeUtils.GetCurrentServerTime() > AbortBlockTimestamp; }
	}

	public int MissionsReadyToClaim
	{
		get
		{
			// Counts missions whose counter has reached the target and that are neither locked nor
			// waiting. The list read here belongs to the container's MissionsModel.
			return Singleton<DashboardModelsContainer>.Instance.MissionsModel.MissionList.Count(x => x.Counter >= x.Target && x.Group != "locked" && x.Group != "waiting");
		}
	}
}

/// <summary>
/// Forwards claim and abort requests for the model's slot to MissionService and asks it for fresh
/// mission info.
/// </summary>
public class MissionController<TModel> : Controller<TModel> where TModel : MissionModel {
    public void ClaimMission() {
        MissionService.Instance.ClaimMissionPrize(Model.Slot);
    }

    public void AbortMission() {
        MissionService.Instance.AbortMission(Model.Slot);
    }

    public void GetNextMission()
    {
        MissionService.Instance.GetMissionInfo();
    }
}

/// <summary>
/// Turns collection view actions into effects: starting a default arena of the type the jackpot
/// arena model reports, claiming the jackpot arena milestone through the grind manager, and raising
/// the model's Level by one.
/// </summary>
public class ArenaGrindCollectionController : Controller<ArenaGrindCollectionModel>
{
	public void PlayMore()
	{
		int arenaType = Singleton<DashboardModelsContainer>.Instance.JackpotArenaModel.GetStartArenaType();
		PlayArenaUtilities.PlayArena(PlayArenaUtilities.DefaultArena(arenaType));
	}

	public void ClaimMilestone()
	{
		Singleton<GrindManager>.Instance.ClaimJackpotArenaMilestone();
	}

    public void GoToNextLevel()
    {
        Model.Level.Value++;
    }
}

/// <summary>
/// Observable flags for whether the hero is seated, has cards and won, plus a move timer, the table
/// GID, game type and maximum move time.
/// </summary>
public class MiniGameTableModel: Model
{
	public ObservableField<bool>	IsHeroOnTable = new ObservableField<bool>(false);
	public ObservableField<bool>	HaveCards = new ObservableField<bool>(false);
	public ObservableField<bool>	Win = new ObservableField<bool>();
	public ObservableField<float>	TimeToMakeMove = new ObservableField<float>();
	public string					TableGID;
	public GameType					GameType;
	public float					MaxTimeToMakeMove;
}

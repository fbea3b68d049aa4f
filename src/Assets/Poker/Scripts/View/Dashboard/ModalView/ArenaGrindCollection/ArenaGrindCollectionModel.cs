/// <summary>
/// Holds the observable level index that the controller raises and the view uses to pick what it
/// shows.
/// </summary>
public class ArenaGrindCollectionModel : Model
{
	public ObservableField<int> Level = new ObservableField<int>();
}

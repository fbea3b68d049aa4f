/// <summary>
/// Holds the observable milestone index that the cash grind collection view displays.
/// </summary>
public class CashGrindCollectionModel : Model
{
    public ObservableField<int> Level = new ObservableField<int>();
}

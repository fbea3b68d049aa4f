/// <summary>
/// Holds the active milestone and the observable active card for this window.
/// </summary>
public class CashGrindCollectionWindowModel : Model
{
    public int ActiveMilestone;

    public ObservableField<int> ActiveCard = new ObservableField<int>();
}

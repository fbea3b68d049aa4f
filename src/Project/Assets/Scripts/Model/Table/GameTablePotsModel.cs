/// <summary>
/// Pot and bet amounts for one table. Most fields are observable so views redraw when they change.
/// </summary>
public class GameTablePotsModel : Model {

    /// <summary>
    /// A plain field, not observable, so assigning it raises no change notification.
    /// </summary>
    public string TableGID;

    /// <summary>
    /// The total pot, ussed when there are not sidepots or un totalize sidepots
    /// </summary>
    public ObservableField<long> TotalPot = new ObservableField<long>();

    /// <summary>
    /// main pot
    /// </summary>
    public ObservableField<long> MainPot = new ObservableField<long>();

    /// <summary>
    /// side pot 1 amount
    /// </summary>
    public ObservableField<long> SidePot1 = new ObservableField<long>();

    /// <summary>
    /// side pot 2 amount
    /// </summary>
    public ObservableField<long> SidePot2 = new ObservableField<long>();

    /// <summary>
    /// Amount of actual slots on the table
    /// </summary>
    public ObservableField<TableSlotCount> SlotCount = new ObservableField<TableSlotCount>(TableSlotCount.NONE);

    /// <summary>
    /// bets of players
    /// </summary>
    public ObservableList<long> PlayerBets = new ObservableList<long>();

    /// <summary>
    /// the model index of the first view slot index
    /// </summary>
    public ObservableField<int> SlotSeatOffset = new ObservableField<int>(0);

    /// <summary>
    /// Sets the total pot amount here as a value, the pots view observers this variable to call the animated bets prefabs to be instantied from bets contaier to pots container
    /// </summary>
    public ObservableField<MoneyMove> MoneyMoves = new ObservableField<MoneyMove>();
}

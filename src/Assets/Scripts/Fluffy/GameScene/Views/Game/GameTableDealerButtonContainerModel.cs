/// <summary>
/// Observable seat layout size, dealer board index and seat offset from which the dealer button's
/// position is computed.
/// </summary>
public class GameTableDealerButtonContainerModel : Model
{
    public ObservableField<TableSlotCount>     SlotCount        = new ObservableField<TableSlotCount>(TableSlotCount.NONE);
    public ObservableField<int>                Dealer           = new ObservableField<int>();
    public ObservableField<int>                SlotSeatOffset   = new ObservableField<int>(0);
}

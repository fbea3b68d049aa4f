/*
 * Holds a table's seat-level state: observable flags for hero presence, seat count and seat
 * offset, the per-seat slot models, and the invite slot model.
 */
using System.Collections.Generic;

public class GameTableSlotContainerModel : Model
{
	public ObservableField<bool> IsHeroOnTable = new ObservableField<bool>(false);
	public ObservableField<TableSlotCount> SlotCount = new ObservableField<TableSlotCount>(TableSlotCount.NONE);
	public ObservableField<int> SlotSeatOffset = new ObservableField<int>(0);

	public List<GameTablePlayerSlotModel> PlayerSlotModels = new List<GameTablePlayerSlotModel>();
	public InviteSlotModel InviteSlotModel = new InviteSlotModel();
	public bool IsTournamentTable;
}

/// <summary>
/// Holds the same fields as MoneyMoveData, with no wire reading.
/// </summary>
public class MoneyMove
{
	public int Animation;
	public long MoneyInPot;
	public int PotNumber;
	public long[] PlayersMoney;
	public int[] PlayersMoneySlot;
}
